/*
 * Defines server and environment kinds, the serializable Endpoint record and the default endpoint
 * table. Endpoints count as equal when server and environment match, whatever the address. This
 * lets ServicesConfig add missing defaults without touching addresses already set.
 */
using System;
using System.Collections.Generic;

namespace NorneRel
{
public class ServicesConfigData
{
	public enum Environment
	{
		Staging,
		Production
	}

	public enum Server
	{
		Datacubes,
		Passport,
		Tiptop,
		Artifact
	}

	[Serializable]
	public class Endpoint
	{
		public Server server;
		public Environment environment;
		public string address;

		public Endpoint(Server server, Environment environment, string address)
		{
			this.server = server;
			this.environment = environment;
			this.address = address;
		}

		public override bool Equals (object obj)
		{
			Endpoint other = obj as Endpoint;

			if (other == null)
			{
				return false;
			}

			return (server == other.server && environment == other.environment);
		}

		public override int GetHashCode ()
		{
			// Uses the same two fields as Equals; Tiptop (2) in Production (1) gives 2 * 397 ^ 1 =
			// 795.
			return ((int)server * 397) ^ (int)environment;
		}
	}

	/// <summary>
	/// Six entries, staging and production for three servers; Artifact has no default.
	/// </summary>
	public static List<Endpoint> GenerateDefaultEndpoints()
	{
		return new List<Endpoint>()
		{
			CreateEndpoint(Server.Datacubes, Environment.Staging, "https://data-staging.example"),
			CreateEndpoint(Server.Datacubes, Environment.Production, "https://data-live.example"),
			CreateEndpoint(Server.Passport, Environment.Staging, "https://auth-staging.example"),
			CreateEndpoint(Server.Passport, Environment.Production, "https://auth-live.example"),
			CreateEndpoint(Server.Tiptop, Environment.Staging, "https://games-staging.example/games/<gamename>"),
			CreateEndpoint(Server.Tiptop, Environment.Production, "https://games-live.example/games/<gamename>")
		};
	}

	static Endpoint CreateEndpoint(Server id, Environment type, string url)
	{
		// GAME_SERVER_URL (e.g. http://127.0.0.1:5000) points every endpoint at one server, each under its name.
		string gameServer = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		// The override ignores environment, so both environments of a server get the same address,
		// such as the server URL plus "/datacubes".
		if (!string.IsNullOrEmpty(gameServer)) url = gameServer + "/" + id.ToString().ToLower();
		return new Endpoint(id, type, url);
	}
}
}
