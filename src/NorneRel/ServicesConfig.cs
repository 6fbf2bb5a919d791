/*
 * Holds backend settings as a singleton asset and resolves each server kind to an address for the
 * chosen environment. The inst getter loads the asset from Resources or creates an empty one, then
 * merges in the defaults from ServicesConfigData. GetURL caches addresses per server and rebuilds
 * the cache when TargetDataServer changes. The static constructor reads inst, so the first use of
 * the type triggers loading.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

namespace NorneRel
{
public class ServicesConfig : ScriptableObject
{
	#region Constants

	private const string configDataPath = "Assets/Resources/ServicesConfig.asset";

	#endregion

	#region Static variables and properties

	private static ServicesConfig _inst;
	/// <summary>
	/// GenerateDefaults reads _inst, so it must run after either assignment.
	/// </summary>
	public static ServicesConfig inst
	{
		get
		{
			if(_inst == null)
			{
				_inst = Resources.Load("ServicesConfig") as ServicesConfig;

				if(_inst == null)
				{
					_inst = ScriptableObject.CreateInstance<ServicesConfig>();
				}
				GenerateDefaults();
			}

			return _inst;
		}
	}
	#endregion

	#region Private Variables
	string dataServer					= string.Empty;
	Dictionary<ServicesConfigData.Server, string> cachedEndpoints;
	ServicesConfigData.Environment prevEnvironment;
	#endregion

	#region Static Constructor

	static ServicesConfig()
	{
		if(inst != null)
		{
			Debug.Log("Services Config loaded");
		}
	}

	#endregion

	#region Public Variables

	[Tooltip("Game ID that will be used in backend calls")]
	public string GameName = "<gamename>";

	[Tooltip("Selection for which data server to use")]
	public ServicesConfigData.Environment TargetDataServer;

    [Tooltip("Operations will be pushed to backend endpoint every specified interval (seconds)")]
    public int AutoPushInterval = 3;

	public List<ServicesConfigData.Endpoint> Endpoints;

	[Obsolete("Consider using the method GetURL(ServicesConfigData.Server.Datacubes) instead", true)]
	public string DataServer
	{
		get
		{
			if (string.IsNullOrEmpty(dataServer) || prevEnvironment != TargetDataServer)
			{
				prevEnvironment = TargetDataServer;
				dataServer = Endpoints.FirstOrDefault(endpoint => endpoint.server == ServicesConfigData.Server.Datacubes && endpoint.environment == TargetDataServer).address;
			}
			return dataServer;
		}
	}
	#endregion

	#region Methods

	/// <summary>
	/// Looks first for an entry matching both server and TargetDataServer, then for any entry for
	/// that server in any environment. For example, with TargetDataServer set to Production and
	/// only a Staging Artifact entry, GetURL(Artifact) returns the Staging address. A miss returns
	/// null without caching, so the next call searches again.
	/// </summary>
	public string GetURL(ServicesConfigData.Server server)
	{
		if (cachedEndpoints == null || prevEnvironment != TargetDataServer)
		{
			prevEnvironment = TargetDataServer;
			cachedEndpoints = new Dictionary<ServicesConfigData.Server, string>();
		}

		if (!cachedEndpoints.ContainsKey(server))
		{
			ServicesConfigData.Endpoint found =
				Endpoints.FirstOrDefault(e => e.server == server && e.environment == TargetDataServer);

			if (found == null)
			{
				found = Endpoints.FirstOrDefault(e => e.server == server);
			}

			if (found == null)
			{
				return null;
			}

			cachedEndpoints.Add(server, found.address);
		}

		return cachedEndpoints[server];
	}


	private static void GenerateDefaults()
	{
		ResolveAnomalies();
    }


	/// <summary>
	/// Endpoints are matched by server and environment only (Endpoint.Equals), so addresses already
	/// in the asset are kept. Defaults are added only when the list has fewer entries than the
	/// default table.
	/// </summary>
	static void ResolveAnomalies()
	{
		var endpoints = ServicesConfigData.GenerateDefaultEndpoints();
		if (_inst.Endpoints == null || _inst.Endpoints.Count <= 0)
		{
			_inst.Endpoints = endpoints;
		}
		else if (_inst.Endpoints.Count < endpoints.Count)
		{
			var complement = endpoints.Except(_inst.Endpoints);
			_inst.Endpoints.AddRange(complement);
		}
		endpoints = null;
	}

	#endregion
}
}
