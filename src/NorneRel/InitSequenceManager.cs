/*
 * Runs named chains of sequence handlers. AddInitSequence links a list of handlers so each is the
 * successor of the one before it, and subscribes to every handler's completion event. Start gives
 * a SequenceInfo holding the key, callback and extra arguments to the first handler.
 * HandleOnSequenceComplete then either lets a handled step start its successor or ends the chain
 * through the callback. The dictionary is the only state, and Dispose unsubscribes and drops it,
 * so the manager can't be used afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorneRel
{
	public class InitSequenceManager : ISequenceManager
	{
		/// <summary>
		/// Maps each sequence key to its handlers in run order, where entry i has entry i+1 as its
		/// successor.
		/// </summary>
		private Dictionary<string, List<ISequenceHandler>> initSequenceList;
		
		public InitSequenceManager()
		{
			initSequenceList = new Dictionary<string, List<ISequenceHandler>>();
		}
		
		public void AddInitSequence( string key, List<ISequenceHandler> initSequences )
		{
			// A duplicate key leaves the first registration untouched, and the new handlers get no
			// subscription and no successor links.
			if( initSequenceList.ContainsKey( key ) )
			{
				Debug.LogError( "InitSequenceManager.AddInitSequence | Sequence '" + key + "' already registered" );
				return;
			}
			
			initSequenceList.Add( key, new List<ISequenceHandler>() );
			for( int i = 0; i < initSequences.Count; ++i )
			{
				initSequences[i].OnSequenceComplete += HandleOnSequenceComplete;
				
				// The first handler has nothing before it. From the second on, the last stored
				// handler gets the new one as successor, so A, B, C become A→B→C.
				if( initSequenceList[key].Count > 0 )
				{
					initSequenceList[key][ initSequenceList[key].Count - 1 ].SetSuccessor( initSequences[i] );
				}
				
				initSequenceList[key].Add( initSequences[i] );
			}
		}
		
		public void Start( string key, Action<bool> onComplete = null, params object[] extraArgs )
		{
			if( !initSequenceList.ContainsKey( key ) )
			{
				Debug.LogError( "InitSequenceManager.Start | No sequence with key '" + key + "' not registered." );
				if( onComplete != null )
				{
					onComplete( false );
				}
				
				return;
			}
			
			// An empty list passed to AddInitSequence still registers the key, so that case is
			// caught here.
			if( initSequenceList[key].Count <= 0 )
			{
				Debug.LogError( "InitSequenceManager.Start | Sequence with key '" + key + "' contains no successors." );
				if( onComplete != null )
				{
					onComplete( false );
				}
				
				return;
			}
			
			initSequenceList[key][0].HandleSequence( new SequenceInfo( key, onComplete, extraArgs ) );
		}
		
		public void Dispose()
		{
			if( initSequenceList != null )
			{
				foreach( KeyValuePair<string, List<ISequenceHandler>> list in initSequenceList )
				{
					for( int i = 0; i < list.Value.Count; ++i )
					{
						list.Value[i].OnSequenceComplete -= HandleOnSequenceComplete;
					}
				}
				
				initSequenceList.Clear();
				initSequenceList = null;
			}
		}
		
		void HandleOnSequenceComplete( ISequenceResult result )
		{
			Debug.Log( result.GetSequenceID() + " " + result.ResultType );
			
			// Only a Handled result advances. When StartSuccessor returns false the chain is
			// treated as finished and the callback gets true, and any other result ends the chain
			// with false.
			if( result.ResultType == SequenceResult.Result.Handled )
			{
				if( !result.StartSuccessor() )
				{
					if( result.Info.OnCompleteCallback != null )
					{
						result.Info.OnCompleteCallback( true );
					}
				}
			}
			else
			{
				if( result.Info.OnCompleteCallback != null )
				{
					result.Info.OnCompleteCallback( false );
				}
			}
		}
	}
}
