/*
 * Keeps pending gold transactions as user data. Each entry holds a backend call's JSON body, HTTP
 * method and URL arguments, plus an optional verification callback. GenerateDefaultData empties
 * the list, and MergeWith appends the other list's entries after the current ones without removing
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

public class GoldTransactionList : List<GoldTransaction>, IUserData
{	    
	public GoldTransactionList()
	{
	}

	public void GenerateDefaultData()
	{
		Clear();
	}

    public void MergeWith(GoldTransactionList oldGoldTransectionList)
    {        
        // AddRange throws ArgumentNullException when the other list is null.
        AddRange(oldGoldTransectionList);
    }
}

public class GoldTransaction
{
	public GoldTransactionType TransactionType;


    public string Json;
	public string[] args;
	public IWWW2_HttpMethod httpMethod;

	/// <summary>
	/// XmlSerializer skips this delegate, so an entry rebuilt from XML has a null onVerify.
	/// </summary>
	[XmlIgnore]
	public Action<bool> onVerify;

    /// <summary>
    /// XmlSerializer needs this parameterless constructor to rebuild entries.
    /// </summary>
    public GoldTransaction()
    {
    }
	public GoldTransaction(string JSON, GoldTransactionType transactionType = GoldTransactionType.SpendGold,IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.POST, string[] args = null,Action<bool> onVerify = null)
	{
		this.args = args;
		this.httpMethod = httpMethod;
		Json = JSON;
		TransactionType = transactionType;
		this.onVerify = onVerify;
	}
}
