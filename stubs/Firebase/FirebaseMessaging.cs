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
        static EventHandler<TokenReceivedEventArgs> tokenReceived;
        static readonly List<FirebaseMessage> heldMessages = new List<FirebaseMessage>();
        static readonly List<string> heldTokens = new List<string>();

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

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                string[] held;
                lock (gate) { tokenReceived += value; held = heldTokens.ToArray(); heldTokens.Clear(); }
                foreach (var t in held) value(null, new TokenReceivedEventArgs(t));
            }
            remove { lock (gate) tokenReceived -= value; }
        }

        // Raises MessageReceived on the calling thread (the SDK raises it off the main thread).
        public static void Deliver(FirebaseMessage message)
        {
            EventHandler<MessageReceivedEventArgs> handler;
            lock (gate) { handler = messageReceived; if (handler == null) heldMessages.Add(message); }
            if (handler != null) handler(null, new MessageReceivedEventArgs(message));
        }

        public static void DeliverToken(string token)
        {
            EventHandler<TokenReceivedEventArgs> handler;
            lock (gate) { handler = tokenReceived; if (handler == null) heldTokens.Add(token); }
            if (handler != null) handler(null, new TokenReceivedEventArgs(token));
        }
    }
}
