/*
 * Builds the default list of backend endpoints, each pairing an address with a server role and an
 * environment. GenerateDefaultEndpoints passes every entry through CreateEndpoint, where a set
 * GAME_SERVER_URL replaces each address so all roles share one host. Endpoint is serializable, and
 * its equality compares only role and environment.
 */
using UnityEngine;
using System.Collections.Generic;
public class PPLSDKConfigData
{

    public enum Server
    {
        Game,
        Asset,
        Passport
    }

    public enum Environment
    {
        Staging,
        Production,
        Any
    }

    /// <summary>
    /// Three entries: game staging, game production, and one asset entry for Any environment;
    /// Passport gets no default entry.
    /// </summary>
    public static List<Endpoint> GenerateDefaultEndpoints()
    {
        return new List<Endpoint>
        {
            CreateEndpoint(
                Server.Game,
                Environment.Staging,
                "https://<gamename>-test.lorririx.example"
            ),

            CreateEndpoint(
                Server.Game,
                Environment.Production,
                "https://<gamename>-prod.lorririx.example"
            ),

            CreateEndpoint(
                Server.Asset,
                Environment.Any,
                "https://assets.lorririx.example/<gamename>"
            )
        };
    }

    private static Endpoint CreateEndpoint (Server id, Environment type, string url)    {
        // GAME_SERVER_URL (e.g. http://127.0.0.1:5000) points every endpoint at one server: the game API at its root, the others under their name.
        string gameServer = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        // With the variable set to a base B, Game gets B itself and Asset gets B followed by
        // /asset, because the enum name is lower-cased.
        if (!string.IsNullOrEmpty(gameServer)) url = id == Server.Game ? gameServer : gameServer + "/" + id.ToString().ToLower();
        return new Endpoint(id, type, url);
    }


    [System.Serializable]
    public class Endpoint
    {
        public Server server;

        public Environment environment;

        public string address;

        public Endpoint(Server server, Environment environment, string address) {
            this.server = server;
            this.environment = environment;
            this.address = address;
        }

    /// <summary>
    /// Address is ignored, so two endpoints with the same role and environment but different
    /// addresses compare equal; a null or non-Endpoint argument gives false.
    /// </summary>
    public override bool Equals (object obj) {
        var e = obj as Endpoint;
        if (e == null)
        {
     return     false;
}        return     server == e.server && environment == e.environment    ;}
    }
} // PPLSDKConfigData
