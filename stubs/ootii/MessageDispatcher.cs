// Stand-in for com.ootii.Messages (ootii message dispatcher): in-process listeners by message type, SendMessage calls them at once.
using System;
using System.Collections.Generic;

namespace com.ootii.Messages
{
	public interface IMessage
	{
		string Type { get; set; }
		object Data { get; set; }
	}

	public class Message : IMessage
	{
		public string Type { get; set; }
		public object Data { get; set; }
	}

	public delegate void MessageHandler(IMessage rMessage);

	public static class MessageDispatcher
	{
		static Dictionary<string, MessageHandler> listeners = new Dictionary<string, MessageHandler>();

		public static void AddListener(string rMessageType, MessageHandler rHandler)
		{
			MessageHandler h;
			listeners.TryGetValue(rMessageType, out h);
			listeners[rMessageType] = h + rHandler;
		}

		public static void RemoveListener(string rMessageType, MessageHandler rHandler)
		{
			MessageHandler h;
			if (listeners.TryGetValue(rMessageType, out h)) listeners[rMessageType] = h - rHandler;
		}

		public static void SendMessage(string rType, object rData = null)
		{
			MessageHandler h;
			if (listeners.TryGetValue(rType, out h) && h != null) h(new Message { Type = rType, Data = rData });
		}
	}
}
