// Stand-in for Firebase Cloud Messaging (Firebase.Messaging; no push service here). Nothing arrives
// by itself: a test or host calls FirebaseMessaging.Deliver(message) or DeliverToken(token). As in
// the SDK, what is delivered before anyone listens is kept and handed to the first listener.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public string From { get; set; }
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
        public byte[] RawData { get; set; }
        public string MessageType { get; set; }
        public bool NotificationOpened { get; set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage msg) { Message = msg; }
        public FirebaseMessage Message { get; private set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; private set; }
    }

    public static class FirebaseMessaging
    {
        static readonly object gate = new object();
        static EventHandler<MessageReceivedEventArgs> messageReceived;
        static readonly List<FirebaseMessage> heldMessages = new List<FirebaseMessage>();

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
                FirebaseMessage[] held;
                lock (gate) { messageReceived += value; held = heldMessages.ToArray(); heldMessages.Clear(); }
                foreach (var m in held) value(null, new MessageReceivedEventArgs(m));
            }
            remove { lock (gate) messageReceived -= value; }
        }

        // No token is ever given on the stand-in device.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived { add { } remove { } }

        // Raises MessageReceived on the calling thread (the SDK raises it off the main thread).
        public static void Deliver(FirebaseMessage message)
        {
            EventHandler<MessageReceivedEventArgs> handler;
            lock (gate) { handler = messageReceived; if (handler == null) heldMessages.Add(message); }
            if (handler != null) handler(null, new MessageReceivedEventArgs(message));
        }

    }
}
