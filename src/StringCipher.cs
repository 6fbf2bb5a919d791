using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
public static class StringCipher {
	                                     // This constant string is used as the IV and as the salt for the key derivation.
                                     // The IV must be 16 bytes long (the block size); this 16 character string gives 16 bytes.
	private const string initVector = "tu89geji340t89u2";
	                                     // This constant is used to determine the keysize of the encryption algorithm.
	private const int keysize = 256;
	static RijndaelManaged cachedSymmetricKeyDecrypt; static RijndaelManaged cachedSymmetricKeyEncrypt; static byte[] initVectorBytesForEncrypt; static byte[] keyBytesForEncrypt; static byte[] initVectorBytesForDecrypt; static byte[] keyBytesForDecrypt;
	static string passPhraseForEncrypt; static string passPhraseForDecrypt;
		                         //Encrypt
	public static string Encrypt(string plainText, string passPhrase, bool optimizeEncryption=false) {
		if(optimizeEncryption) {
			return EncryptUsingCachedAttributes(plainText, passPhrase);
		}

	byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
	byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
	                                     // The pass phrase will be used to create a 256-bit encryption key.
	Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, initVectorBytes);
	byte[] keyBytes = password.GetBytes(keysize / 8);
	RijndaelManaged symmetricKey = new RijndaelManaged();
	symmetricKey.Mode = CipherMode.CBC;
	                                     // This creates an object that will use the derived key bytes to encrypt the value being sent.
	ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
	                                     // Used to stream in the needed data
	MemoryStream memoryStream = new MemoryStream();
	CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
	                                     // This writes the value into the stream.
	cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
	cryptoStream.FlushFinalBlock();
	byte[] cipherTextBytes = memoryStream.ToArray();
	memoryStream.Close();
	cryptoStream.Close();
	                                     // This Returns the encrypted value passed into the function.
	return Convert.ToBase64String(cipherTextBytes);
	}
                                     //Decrypt
	public static string Decrypt(string cipherText, string passPhrase, bool optimizeDecryption=false) {
		if(optimizeDecryption) {
			return DecryptUsingCachedAttributes(cipherText, passPhrase);
		}

	byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
	byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
	                                     // The pass phrase will be used to create a 256-bit encryption key.
	Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, initVectorBytes);
	byte[] keyBytes = password.GetBytes(keysize / 8);
	RijndaelManaged symmetricKey = new RijndaelManaged();
	symmetricKey.Mode = CipherMode.CBC;
	                                     //This creates an object that will use the derived key bytes to decrypt the value being sent.
	ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
	                                     //Used to stream in the needed data
	MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
	CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
	                                     //This reads the decrypted bytes out of the stream
	byte[] plainTextBytes = new byte[cipherTextBytes.Length];
	int decryptedByteCount = cryptoStream.ReadAtLeast(plainTextBytes, plainTextBytes.Length, false);
	memoryStream.Close();
	cryptoStream.Close();
	                                     // This Returns the decrypted value passed into the function.
	return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
	}

	// Most time consuming computations are the following:
	// RijndaelManaged - to cache for encryption and decryption

	static string EncryptUsingCachedAttributes(string plainText, string passPhrase) {
		if(initVectorBytesForEncrypt == null || initVectorBytesForEncrypt.Length <= 0) 
			initVectorBytesForEncrypt = Encoding.UTF8.GetBytes(initVector);
		byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

		if(keyBytesForEncrypt == null || keyBytesForEncrypt.Length <= 0 || passPhraseForEncrypt != passPhrase) {
			keyBytesForEncrypt = DeriveNewKey(passPhrase, initVectorBytesForEncrypt);
			passPhraseForEncrypt = passPhrase;
		}

		// Cache Method: Resolve 
		cachedSymmetricKeyEncrypt = ResolveRijndaelReference(cachedSymmetricKeyEncrypt);


		ICryptoTransform encryptor = cachedSymmetricKeyEncrypt.CreateEncryptor(keyBytesForEncrypt, initVectorBytesForEncrypt);
		byte[] cipherTextBytes;
		using(MemoryStream memoryStream = new MemoryStream()) {
			CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
			cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
			cryptoStream.FlushFinalBlock();
			cipherTextBytes = memoryStream.ToArray();
			cryptoStream.Close();
		}

		return Convert.ToBase64String(cipherTextBytes);
	}

	static string DecryptUsingCachedAttributes(string cipherText, string passPhrase) {
		byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

		if(initVectorBytesForDecrypt == null || initVectorBytesForDecrypt.Length <= 0) 
			initVectorBytesForDecrypt = Encoding.ASCII.GetBytes(initVector);

		if(keyBytesForDecrypt == null || keyBytesForDecrypt.Length <= 0 || passPhraseForDecrypt != passPhrase) {
			keyBytesForDecrypt = DeriveNewKey(passPhrase, initVectorBytesForDecrypt);
			passPhraseForDecrypt = passPhrase;
		}
		
		// Cache Method: Resolve 
		cachedSymmetricKeyDecrypt = ResolveRijndaelReference(cachedSymmetricKeyDecrypt);

		ICryptoTransform decryptor = cachedSymmetricKeyDecrypt.CreateDecryptor(keyBytesForDecrypt, initVectorBytesForDecrypt);
		byte[] plainTextBytes;
		int decryptedByteCount;
		using(MemoryStream memoryStream = new MemoryStream(cipherTextBytes)) {
			CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
			plainTextBytes = new byte[cipherTextBytes.Length];
			decryptedByteCount = cryptoStream.ReadAtLeast(plainTextBytes, plainTextBytes.Length, false);
			cryptoStream.Close();
		}

		return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
	}

	static RijndaelManaged ResolveRijndaelReference(RijndaelManaged refObj) {
		if(refObj == null) {
			refObj = new RijndaelManaged();
			refObj.Mode = CipherMode.CBC;
		}
		return refObj;
	}

	static byte[] DeriveNewKey(string passPhrase, byte[] vectorBytes) {
		Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, vectorBytes);
		return password.GetBytes(keysize / 8);
	}
}
