// Stands in for PlayMaker (Hutong Games): global FSM variables (Vector2 kind).
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmVector2
	{
		public Vector2 Value;
	}

	public class FsmVariables
	{
		public static readonly FsmVariables GlobalVariables = new FsmVariables();
		Dictionary<string, FsmVector2> m_v2 = new Dictionary<string, FsmVector2>();

		// The stored variable of that name, made on first use.
		public FsmVector2 GetFsmVector2(string name)
		{
			FsmVector2 v;
			if (!m_v2.TryGetValue(name, out v)) m_v2[name] = v = new FsmVector2();
			return v;
		}
	}
}
