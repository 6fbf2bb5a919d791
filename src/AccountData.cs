/*
 * Account and social-login fields kept as one user-data record, with a reset to placeholder
 * values.
 */
using UnityEngine;
using System;

public class AccountData : IUserData {

  public string AccountId;
  public string SocialUserId;
  public string AccessToken;
  public DateTime AccessTokenExpiredDate;
  public string SocialName;
  public string UserItemId;
  public bool IsSocialLogin;

  public AccountData()
  {
  }

  #region IUserData implementation

  /// <summary>
  /// SocialUserId and UserItemId are left untouched, and IsSocialLogin becomes true.
  /// </summary>
  public void GenerateDefaultData()
  {
    AccountId = "NoId";
    AccessToken = string.Empty;
    SocialName = string.Empty;
    AccessTokenExpiredDate = DateTime.MinValue;
    IsSocialLogin = true;
  }
  #endregion
}
