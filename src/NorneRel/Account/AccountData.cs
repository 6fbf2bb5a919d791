using UnityEngine;
using System;
using System.Collections.Generic;


namespace NorneRel.Account
{
    /// <summary>
    /// Account list data container
    /// </summary>
	public class AccountDataList : List<AccountData>, IUserData
    {
        public AccountDataList()
        {
        }
        #region IUserData

        /// <summary>
        /// Generates the default data
        /// </summary>
        public void GenerateDefaultData()
        {
        }

        #endregion

        /// <summary>
        /// Appends or Updates an instance of AccountData to the list
        /// </summary>
        public void Append(AccountData accountData)
        {
            var oldData = Find(x => x.AccountId == accountData.AccountId);

            if(oldData != null) Remove(oldData);

            Add(accountData.Clone());
        }
        /// <summary>
        /// Get AccountData matching the social Id(Facebook)
        /// </summary>
        public AccountData GetViaSocialId(string socialId)
        {
            return Find(x => x.SocialUserId == socialId);
        }
	}
	
    /// <summary>
    /// UserData used for multiple account usage
    /// </summary>
	public class AccountData : IUserData
	{
		/// <summary>
		/// The account identifier.
		/// </summary>
		public string AccountId;
		
		/// <summary>
		/// The social user identifier.
		/// </summary>
		public string SocialUserId;
		
		/// <summary>
		/// The access token.
		/// </summary>
		public string AccessToken;
		
		/// <summary>
		/// The access token's expiry date
		/// </summary>
		public DateTime AccessTokenExpiredDate;
		
		/// <summary>
		/// The name of the social.
		/// </summary>
		public string SocialName;
		
		/// <summary>
		/// The item identifier of user.
		/// </summary>
		public string UserItemId;
		
		public bool IsSocialLogin;

        #region IUserData

        /// <summary>
        /// Generates the default data
        /// </summary>
		public void GenerateDefaultData()
		{
			this.AccountId = "NoId";
			this.AccessToken = string.Empty;
			this.SocialName = string.Empty;
			this.AccessTokenExpiredDate = DateTime.MinValue;
            this.IsSocialLogin = true;
		}

        /// <summary>
        /// Clone this instance 
        /// </summary>
		public AccountData Clone()
		{
			AccountData accountData = new AccountData();
			
			accountData.AccountId = this.AccountId;
			accountData.SocialUserId = this.SocialUserId;
			accountData.AccessToken = this.AccessToken;
			accountData.AccessTokenExpiredDate = new DateTime (this.AccessTokenExpiredDate.Ticks);
			accountData.SocialName = this.SocialName;
			accountData.UserItemId = this.UserItemId;
			accountData.IsSocialLogin = this.IsSocialLogin;
			return accountData;
		}
		
		#endregion	
	}
}
