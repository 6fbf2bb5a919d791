/*
 * Static helpers that convert between UTF-8 bytes and strings, turn objects into XML text with
 * XmlSerializer and back, and load an XmlDocument shipped with the app. Serializing writes into a
 * MemoryStream and decodes its bytes with UTF8ByteArrayToString, while deserializing encodes the
 * text with StringToUTF8ByteArray and reads it back. The loader picks a file location by runtime
 * platform.
 */
using UnityEngine;
using JsonFx.Json;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.IO;
using System.Text;

public class XML  {
	
	public XML()
	{
	}
	
	public static string UTF8ByteArrayToString(byte[] characters) {
		
		UTF8Encoding encoding = new UTF8Encoding();
		
		string xmlString = encoding.GetString(characters);
		
		return xmlString;
		
	}
	
	public static byte[] StringToUTF8ByteArray(string xmlString)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		
		byte[] byteArray = encoding.GetBytes(xmlString);
		
		return byteArray;
		
	}
	
	public static string   SerializeObject(System.Object pObject){
		string XmlizedString = null;
		
		// The serializer is built from the object's runtime type, so a null pObject throws at
		// GetType.
		XmlSerializer xs = new XmlSerializer(pObject.GetType());
		
		MemoryStream memoryStream = new MemoryStream();
		
		StreamWriter sWri   = new StreamWriter(memoryStream ,System.Text.Encoding.UTF8);        	
		
		xs.Serialize(sWri,pObject);
		
		XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
		
		return XmlizedString;
	}
	
	public static string   SerializeObjectOld(System.Object pObject, string typeName) {
		
		// Type.GetType returns null for a name it cannot resolve, and the XmlSerializer
		// constructor then throws.
		Type model = System.Type.GetType(typeName);
		
		string XmlizedString = null;
		
		MemoryStream memoryStream = new MemoryStream();
		
		XmlSerializer xs = new XmlSerializer(model);
		
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		
		xs.Serialize(xmlTextWriter, pObject);
		
		// BaseStream is the same MemoryStream handed to the writer.
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		
		XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
		
		return XmlizedString;
		
	}
	
	public static  T   DeserializeObject<T>(string  pXmlString){
		
		XmlSerializer xs = new XmlSerializer(typeof(T));
		
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlString));

		try{
			return (T)(xs.Deserialize(memoryStream));
		}catch(Exception e){
			Debug.LogException(e);
			return default(T);	
		}

	}
	
	public static XmlDocument  LoadAppBundleXmlDocument(string fileName){

		string url;
		
		if( Application.platform == RuntimePlatform.IPhonePlayer){
				
				// iOS reads the file from the Raw folder under the app's data path.
				url = Application.dataPath +"/Raw/"+ fileName;
				
				XmlDocument xmlDoc = new XmlDocument();
			
				xmlDoc.Load(url);
			
				return xmlDoc;
			
		}else if(Application.platform ==  RuntimePlatform.Android){
				
				// On Android the file sits inside the package, so it is read through WWW with a
				// jar URL; the empty loop below blocks the calling thread until the request
				// completes.
				url =  "jar:file://" + Application.dataPath + "!/assets/" + fileName;
				
				WWW  xmlFile = new WWW(url);
				
				while(!xmlFile.isDone);
				
				XmlDocument xmlDoc = new XmlDocument();
				
				xmlDoc.LoadXml(xmlFile.text);
				
				xmlFile.Dispose();
				
				System.GC.Collect();
			
				return xmlDoc;
				
		}else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform ==    RuntimePlatform.WindowsEditor) {
			
				// The editor reads the file from StreamingAssets.
				url= Application.streamingAssetsPath+"/"+ fileName;
				
				XmlDocument xmlDoc = new XmlDocument();
				
				xmlDoc.Load(url);
				
				return xmlDoc;
			
				
		}else{
			// Any other platform gets null, so callers must check the result.
			return null;
		}
		
		
	}
	
	
}
