// Stand-in for the in-app billing IAPManager: answers on the next frame, unpaid unless a test set testAnswersPaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IAPManager
{
	class Answer : MonoBehaviour
	{
		public Action<bool, string> callback;
		public bool paid;

		void Update()
		{
			Destroy(gameObject);
			callback(paid, paid ? "" : "billing unavailable");
		}
	}

	public static bool testAnswersPaid;
	public static readonly List<string> asked = new List<string>();

	public static void BuyProduct(string sku, Action<bool, string> callback)
	{
		asked.Add(sku);
		GameObject go = new GameObject("IAPAnswer");
		UnityEngine.Object.DontDestroyOnLoad(go);
		Answer answer = go.AddComponent<Answer>();
		answer.callback = callback;
		answer.paid = testAnswersPaid;
	}
}
