// Stands in for the engine's UnitySendMessage, through which the iOS store plug-in (store.c) answers.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;

namespace IosStore
{
	static class UnitySendMessage
	{
		delegate void SendFn(string obj, string method, string msg);
		static readonly SendFn s_send = send;

		[DllImport("__Internal")]
		static extern void SetSendMessage(SendFn fn);

#pragma warning disable CA2255
		[ModuleInitializer]
		internal static void register()
		{
			if (File.Exists(Path.Combine(AppContext.BaseDirectory, "lib__Internal.so")))
				SetSendMessage(s_send);
		}

		/// <summary>
		/// The message is delivered at once on the caller's thread; Unity queues UnitySendMessage
		/// for the main thread.
		/// </summary>
		static void send(string obj, string method, string msg)
		{
			GameObject go = GameObject.Find(obj);
			if (go != null)
				go.SendMessage(method, msg);
		}
	}
}
