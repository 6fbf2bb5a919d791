/*
 * Serializable account record holding the account id, access token and social flag, with a
 * member-wise Clone and a defaults generator.
 */
using UnityEngine;
using System;

namespace NorneRel.Account
{
	[Serializable]
    public class PassportData : IUserData, ICloneable
	{
        public string AccountId;
        public string AccessToken;
        public bool IsSocialLogin;

        public PassportData()
        {
        }

        public object Clone()
        {
			PassportData obj = new PassportData()
			{ AccountId = this.AccountId, AccessToken = this.AccessToken, IsSocialLogin = this.IsSocialLogin };
			return obj;
        }

        public void GenerateDefaultData()
        {
            // Because IsSocialLogin defaults to true, a fresh record is never a device account,
            // and LoginByDevice sends it without an id.
            AccountId = "NoId";
            AccessToken = string.Empty;
            IsSocialLogin = true;
			//default values result on the default account creation
        }
    }
}
