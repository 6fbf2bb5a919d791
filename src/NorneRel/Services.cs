/*
 * Static access point for shared services. Init stores the game identity values, creates a fresh
 * ServiceRegistry and lets a ServiceAssembler configure it. After that, RegisterService,
 * GetService, RemoveService and StartSequence all forward to that one registry. Init must run
 * first: before it and after Dispose the registry field is null, and these calls would throw
 * NullReferenceException.
 */
using UnityEngine;
using NorneRel;
using System;

namespace NorneRel
{
    public class Services
    {
        #region Public Service Init Methods
        public static void Init( string gameId, string gameToken, string gameVersion, string hostName )
        {
            HostName = hostName;
            GameID = gameId;
            GameToken = gameToken;
            GameVersion = gameVersion;
            serviceRegistry = new ServiceRegistry();

            ServiceAssembler serviceAssembler =
                new ServiceAssembler( GameID, GameToken, GameVersion, HostName, serviceRegistry );
            serviceAssembler.Configure();
        }
        public static void Dispose()
        {
            // Calling Dispose before Init, or twice, just leaves the field null.
            if( serviceRegistry != null )
            {
                serviceRegistry.Dispose();
            }
            serviceRegistry = null;
        }
        #endregion Public Service Init Methods

        #region Dependency Management

        public static bool RegisterService( System.Type type, System.Object service,
                                            bool overwriteExisting = false )
        {
            return serviceRegistry.RegisterService( type, service, overwriteExisting );
        }

        public static T GetService< T >()
        {
            return serviceRegistry.GetService< T >();
        }

        public static System.Object GetServiceByType( Type type )
        {
            // Looks up the generic GetService by name and closes it over the runtime type, so
            // GetServiceByType(typeof(X)) returns the same as GetService<X>(), typed as object.
            // Invoke takes null as the target because the method is static.
            Type serviceType = typeof( NorneRel.Services );
            System.Reflection.MethodInfo mSub = serviceType.GetMethod( "GetService" );
            System.Reflection.MethodInfo generic = mSub.MakeGenericMethod( type );
            return generic.Invoke( null, null );
        }

        public static void RemoveService< T >()
        {
            serviceRegistry.RemoveService< T >();
        }

        #endregion Dependency Management

        #region Initialization Helpers

        public static void StartSequence( string key, Action<bool> onCompleteCallback = null, params object[] extraArgs )
        {
            // Needs an ISequenceManager registered under that type, and passes the key, callback
            // and extra arguments unchanged to its Start.
            GetService< ISequenceManager >().Start( key, onCompleteCallback, extraArgs );
        }

        #endregion Initialization Helpers

        #region Public Properties

        public static string HostName { get; private set; }
        public static string GameID { get; private set; }
        public static string GameToken { get; private set; }
        public static string GameVersion { get; private set; }

        #endregion Public Properties

        private static IServiceRegistry serviceRegistry;
    }
}
