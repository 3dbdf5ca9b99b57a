/*
 * Declares message types for the CommunityToolkit.Mvvm messenger, mostly Loaded and Closed pairs
 * for individual pages plus splash-page and production-date signals. Each one wraps a single
 * payload in ValueChangedMessage<T>, and receivers read it from Value. Recipients register by
 * message type, so every distinct event has its own class even though the string-payload ones
 * carry the same kind of value.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace TORDAFEN.Messages { 

    /// <summary>
    /// The class itself is the routing key: a recipient registered for this type does not receive
    /// the other page messages, even though their payloads have the same type.
    /// </summary>
    public class PageClosedMessage : ValueChangedMessage<string>
    {
        public PageClosedMessage(string value) : base(value)
        {
        }
    }

    public class PageLoadedMessage : ValueChangedMessage<string>
    {
        public PageLoadedMessage(string value) : base(value)
        {
        }
    }

    public class SO_1_PageClosedMessage : ValueChangedMessage<string>
    {
        public SO_1_PageClosedMessage(string value) : base(value)
        {
        }
    }

    public class SO_1_PageLoadedMessage : ValueChangedMessage<string>
    {
        public SO_1_PageLoadedMessage(string value) : base(value)
        {
        }
    }

    public class WODetailPageClosedMessage : ValueChangedMessage<string>
    {
        public WODetailPageClosedMessage(string value) : base(value)
        {
        }
    }

    public class WODetailPageLoadedMessage : ValueChangedMessage<string>
    {
        public WODetailPageLoadedMessage(string value) : base(value)
        {
        }
    }

    public class SO_1_KlantgegevensPageClosedMessage : ValueChangedMessage<string>
    {
        public SO_1_KlantgegevensPageClosedMessage(string value) : base(value)
        {
        }
    }

    public class SO_1_KlantgegevensPageLoadedMessage : ValueChangedMessage<string>
    {
        public SO_1_KlantgegevensPageLoadedMessage(string value) : base(value)
        {
        }
    }

    public class KlantenPageClosedMessage : ValueChangedMessage<string>
    {
        public KlantenPageClosedMessage(string value) : base(value)
        {
        }
    }

    public class KlantenPageLoadedMessage : ValueChangedMessage<string>
    {
        public KlantenPageLoadedMessage(string value) : base(value)
        {
        }
    }

    /// <summary>
    /// The only message here whose payload is a DateTime rather than a string; receivers read the
    /// new date from Value.
    /// </summary>
    public class NewProductionDateMessage : ValueChangedMessage<DateTime>
    {
        public NewProductionDateMessage(DateTime value) : base(value)
        {
        }
    }

    public class CloseSplashPage : ValueChangedMessage<string>
    {
        public CloseSplashPage(string value) : base(value)
        {
        }
    }

    public class SplashPageMessage : ValueChangedMessage<string>
    {
        public SplashPageMessage(string value) : base(value)
        {
        }
    }
}
