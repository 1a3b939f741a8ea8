/*
 * Holds one message read from JSON: dates, a sender object, an unread count, an id and the text.
 * The sender id lives inside the Sender object, and the date strings become display text through
 * Format.
 */
using Velleza;
using Velleza.Util;

namespace Calrario.Model
{
    public class MessageModel : JsonModel
    {
        public const string ACTION_SEND = "nm";
        public const string ACTION_FETCH = "mb";
        public const string ACTION_FETCHSYSTEM = "sm";
        public const string ACTION_UNREAD = "uc";
        public const string ACTION_LIST = "bd";
        public const string ACTION_DELETE = "dc";
        
        public string Date;
        public string UtcDate;
        public Dynamic Sender;
        public int Unread;
        public long MessageId;
        public string Text;

        public long SenderId
        {
            // Reads "id" straight from Sender, so Sender must already be set.
            get { return Sender.ToLong("id"); }
            set
            {
                // Creates the sender object on first assignment so the id has somewhere to live.
                if (Sender == null)
                    Sender = new Dynamic();
                Sender["id"] = value;
            }
        }
        public bool IsDateRow { get; set; }

        /// <summary>
        /// Builds a separate message with the current player as sender and leaves this instance
        /// alone; its UtcDate is null, so DaysAgo and HourMin give "".
        /// </summary>
        public MessageModel GetNewSentMessage(string text)
        {
            var mm = new MessageModel();
            mm.Sender = new Dynamic { ["id"] = GlobalModel.myId };
            mm.Text = text;
            return mm;
        }

        public string DaysAgo
        {
            get
            {
                // A missing date shows as an empty string and is not passed to Format.
                if (UtcDate == null)
                    return "";
                return Format.DaysAgo(UtcDate);
            }
        }

        public string HourMin
        {
            get
            {
                if (UtcDate == null)
                    return "";
                return Format.HourMin(UtcDate);
            }
        }

        public override void Deserialize(object json)
        {
            if (json == null) return;
            base.Deserialize(json);
            Date = json.ToString("date");
            UtcDate = json.ToString("utcdate");
            // Replaces the whole Sender object, so an id set earlier through SenderId is lost.
            Sender = json.ToDynamic("sender");
            Unread = json.ToInt("unread");
            MessageId = json.ToLong("mid");
            Text = json.ToString("text");
        }
    }
}
