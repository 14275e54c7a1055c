/*
 * Stateless helpers for the rest of the game, with no shared state between them. They cover
 * instantiating a prefab under a parent, Unix-style timestamps, a device quality tier and decoding
 * "coded_" SKU strings into reward entries. They also map the system language to a two-letter
 * code, load a texture from a URL through a coroutine, produce MD5 hex digests and upper-case a
 * first letter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using UnityEngine;

public class Utilities {
	
	public class CodedSKU {
		public Utilities.CODED_SKU_TYPE SkuType;
		public int count;
		public string model;
	}
		    
	public enum CODED_SKU_TYPE : int
	{
	    COIN,
	    TICKET,
	    CAR,
	    NOAD,
	};
	
	/// <summary>
	/// SetParent keeps world position by default, so local scale and position are reset afterwards
	/// to place the child at the parent's origin. The layer is copied to the root object only, not
	/// its children. With a null parent the new object stays unparented, as the prefab left it.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject newGO = UnityEngine.Object.Instantiate(prefab) as GameObject;
			
		if (newGO != null && parent != null) {
			Transform t = newGO.transform;
				
			t.SetParent(parent.transform);
				
			t.localScale = Vector3.one;
			t.localPosition = Vector3.zero;
				
			newGO.layer = parent.layer;
		}
			
		return newGO;
	}
	
	public static int currentTimestamp {
		get {
			// Seconds since 1970-01-01, using the local DateTime.Now clock, truncated to int.
			return (int)DateTime.Now.Subtract (new DateTime (1970, 1, 1)).TotalSeconds;
		}
	}


	public static ControlMode defaultControlMode {
		get {
			return ControlMode.BUTTONS;
		}
	}

	public static int realTimeStamp {
		get {
			return (int)UnbiasedTime.Instance.Now().Subtract (new DateTime (1970, 1, 1)).TotalSeconds;
		}
	}
	
	public static string uniqueID {
		get {
			// First 8 of the GUID's 32 hex characters.
			return System.Guid.NewGuid().ToString ().Replace ("-", string.Empty).Substring (0, 8);
		}
	}
	
	public static string UUID {
		get {
      return "UUID-9876543210";
		}	
	}

	/// <summary>
	/// Seven checks each add one point, giving 0–7. A score of 6–7 returns 2, 3–5 returns 1, and
	/// 0–2 returns 0. For example, 4 cores, shader level 30, 256 MB video memory, a 1280-wide
	/// screen and 2048 MB RAM score 6, which gives 2. A width of 1920 or more passes both width
	/// checks.
	/// </summary>
	public static int calculateDeviceQualityLevel() {
		int score = 0;
		
		if (SystemInfo.processorCount >= 4) {
			score++;
		}
		
		if (SystemInfo.graphicsShaderLevel >= 30) {
			score++;
		}
		
		if (SystemInfo.graphicsMemorySize >= 220) {
			score++;
		}
		
		if (Screen.width >= 1280) {
			score++;
		}
		
		if (Screen.width >= 1920) {
			score++;
		}
		
		if (SystemInfo.systemMemorySize > 512) {
			score++;
		}
		
		if (SystemInfo.systemMemorySize > 1024) {
			score++;
		}
		
		if (score > 5) {
			return 2;
		} else if (score > 2) {
			return 1;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Only strings starting with "coded_" give entries; any other string returns an empty list.
	/// Each kind can appear at most once, in the order NOAD, COIN, TICKET, CAR. The coin entry
	/// leaves SkuType at its default, which is COIN as the first enum member. For example,
	/// "coded_coin_500_noad" gives NOAD and then COIN with count 500. A "coin_" or "ticket_"
	/// without digits makes int.Parse throw. The car model takes the whole greedy run of lowercase
	/// letters, digits and underscores.
	/// </summary>
	public static List<Utilities.CodedSKU> DecodeCodedSkus(string sku) {
		List<Utilities.CodedSKU> ret = new List<Utilities.CodedSKU>();		
		if (sku.StartsWith("coded_")) {
			
			if (Regex.Match(sku, "noad").Success) {
				ret.Add(new Utilities.CodedSKU(){ SkuType = Utilities.CODED_SKU_TYPE.NOAD });				
			}
				
			Match match;
				
			match = Regex.Match(sku, "coin_([0-9]*)");
			if (match.Success) {
				ret.Add(new Utilities.CodedSKU(){ count = int.Parse(match.Groups[1].Value) });
			}
			match = Regex.Match(sku, "ticket_([0-9]*)");
			if (match.Success) {
				ret.Add(new Utilities.CodedSKU(){ SkuType = Utilities.CODED_SKU_TYPE.TICKET, count = int.Parse(match.Groups[1].Value) });	
			}
				
			match = Regex.Match(sku, "car_([a-z0-9_]*)");
			if (match.Success) {
				ret.Add(new Utilities.CodedSKU(){ SkuType = Utilities.CODED_SKU_TYPE.CAR, model = match.Groups[1].Value });	
			}
		}

		return ret;		
	}

	public static string Get2LetterISOCodeFromSystemLanguage() {
		SystemLanguage sl = Application.systemLanguage;
		
		switch (sl) {
		
			case (SystemLanguage.Afrikaans):		//0
				return "AF";
			case (SystemLanguage.Arabic):			//1
				return "AR";
			case (SystemLanguage.Basque):			//2
				return "EU";
			case (SystemLanguage.Belarusian):		//3
				return "BE";
			case (SystemLanguage.Bulgarian):		//4
				return "BG";
			case (SystemLanguage.Catalan):			//5
				return "CA";
			case (SystemLanguage.Chinese):			//6
				return "ZH";			
			case (SystemLanguage.Czech):			//7
				return "CS";
			case (SystemLanguage.Danish):			//8
				return "DA";
			case (SystemLanguage.Dutch):			//9
				return "NL";
			case (SystemLanguage.English):			//10
				return "EN";			
			case (SystemLanguage.Estonian):			//11
				return "ET";
			case (SystemLanguage.Faroese):			//12
				return "FO";
			case (SystemLanguage.Finnish):			//13
				return "FI";
			case (SystemLanguage.French):			//14
				return "FR";			
			case (SystemLanguage.German):			//15
				return "DE";
			case (SystemLanguage.Greek):			//16
				return "EL";
			case (SystemLanguage.Hebrew):			//17
				return "IW";
			case (SystemLanguage.Hungarian):		//18
				return "HU";
			case (SystemLanguage.Icelandic):		//19
				return "IS";			
			case (SystemLanguage.Indonesian):		//20
				return "IN";
			case (SystemLanguage.Italian):			//21
				return "IT";
			case (SystemLanguage.Japanese):			//22
				return "JA";
			case (SystemLanguage.Korean):			//23
				return "KO";			
			case (SystemLanguage.Latvian):			//24
				return "LV";
			case (SystemLanguage.Lithuanian):		//25
				return "LT";
			case (SystemLanguage.Norwegian):		//26
				return "NO";
			case (SystemLanguage.Polish):			//27
				return "PL";
			case (SystemLanguage.Portuguese):		//28
				return "PT";			
			case (SystemLanguage.Romanian):			//29
				return "RO";
			case (SystemLanguage.Russian):			//30
				return "RU";
			case (SystemLanguage.SerboCroatian):	//31
				return "SH";
			case (SystemLanguage.Slovak):			//32
				return "SK";
			case (SystemLanguage.Slovenian):		//33
				return "SL";			
			case (SystemLanguage.Spanish):			//34
				return "ES";
			case (SystemLanguage.Swedish):			//35
				return "SV";
			case (SystemLanguage.Thai):				//36
				return "TH";
			case (SystemLanguage.Turkish):			//37
				return "TR";			
			case (SystemLanguage.Ukrainian):		//38
				return "UK";
			case (SystemLanguage.Vietnamese):		//39
				return "VI";
			case (SystemLanguage.Unknown):			//40
				return "EN";
			// Languages not listed fall back to English, the same as Unknown.
			default:
				return "EN";
		
		}
	}
		
	public delegate void LoadImageResultDelegate(Texture2D texture);
	/// <summary>
	/// The coroutine runs on the given behaviour, so it stops if that behaviour is disabled or
	/// destroyed.
	/// </summary>
	public static void loadImageWithCache(string url, MonoBehaviour behaviour, LoadImageResultDelegate resultDelegate) {

		behaviour.StartCoroutine(Utilities.loadImageWithCacheCoroutine(url, resultDelegate));
	}
	
	public static IEnumerator loadImageWithCacheCoroutine(string url, LoadImageResultDelegate resultDelegate) {
		WWW www = new WWW(url);
		
		yield return www;
		
		// The delegate gets null on a download error or when no texture could be made, and the
		// texture otherwise.
		if (www.error != null || www.texture == null) {
			resultDelegate(null);
			yield break;
		}
		
		resultDelegate(www.texture);
	}
	
	/// <summary>
	/// Hashes the UTF-8 bytes. Each of the 16 digest bytes becomes two lowercase hex characters;
	/// for example 0x0a gives "a", padded to "0a". The result is always 32 characters, so the final
	/// PadLeft has no effect.
	/// </summary>
	public static string md5(string strToEncrypt) {

		byte[] bytes = new System.Text.UTF8Encoding ().GetBytes (strToEncrypt); 
		byte[] hashBytes = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(bytes);
		
		string hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++) {
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
	
	public static string md5(byte[] bytes) {
		byte[] hashBytes = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(bytes);
		
		string hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++) {
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}

  /// <summary>
  /// Null or empty gives "". Otherwise only the first character is upper-cased with the current
  /// culture, so "hello" gives "Hello" and the rest is left unchanged.
  /// </summary>
  public static string ucFirst(string s)
  {
      if (string.IsNullOrEmpty(s))
      {
          return "";
      }

      if (s.Length == 1)
      {
          return s.ToUpper();
      }
      
      return char.ToUpper(s[0]) + s.Substring(1);
  }
}
