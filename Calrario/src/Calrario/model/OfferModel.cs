/*
 * JSON-backed models for offers. OfferModel holds one offer's id, price and two optional amounts.
 * OfferListModel holds an entry with an image path, order id, title, interval, auto-show flag,
 * game id and external reference. Both return at once on null JSON and call the base Deserialize
 * first. LocalPrice and LastShow are not filled by Deserialize.
 */
using System;
using Velleza;

namespace Calrario.Model
{
    #region Serializable Class
    public class OfferModel : JsonModel
    {
        public int OfferId;
        public float Price;
        /// <summary>
        /// Nullable, so a missing JSON key leaves null rather than 0.
        /// </summary>
        public long? Chip;
        public float? FakeChip;
        public string OfferBackgroundImage;

        public override void Deserialize(object json)
        {
            if (json == null)
            {
                return;
            }
            base.Deserialize(json);
            OfferId = TypeExtensions.ToInt(json, "id");
            Price = TypeExtensions.ToFloat(json, "price");
            // Chip is read from the "fakechipamount" key and stays null when it is absent.
            if (((Dynamic)json).ContainsKey("fakechipamount"))
            {
                Chip = TypeExtensions.ToLong(json, "fakechipamount");
            }
            // FakeChip takes the "fakeprice" value and stays null when it is absent.
            if (((Dynamic)json).ContainsKey("fakeprice"))
            {
                FakeChip = TypeExtensions.ToFloat(json, "fakeprice");
            }
            OfferBackgroundImage = TypeExtensions.ToString(json, "fakechipamount");
        }
    }

    public class OfferListModel : JsonModel
    {
        public string Path;
        public int Id;
        public string Title;
        public string LocalPrice { get; set; }
        public long Interval;
        /// <summary>
        /// Not read from JSON, so it keeps whatever value it is given elsewhere.
        /// </summary>
        public long LastShow;
        public bool AutoShow;
        public string GameId;
        public string ExternalRefCode;

        public override void Deserialize(object json)
        {
            if (json == null)
            {
                return;
            }
            base.Deserialize(json);
            Path = TypeExtensions.ToString(json, "carouselimagepath");
            // Id comes from "orderid" and Title from "orderdesc".
            Id = TypeExtensions.ToInt(json, "orderid");
            Title = TypeExtensions.ToString(json, "orderdesc");
            Interval = TypeExtensions.ToLong(json, "interval");

            AutoShow = TypeExtensions.ToBool(json, "autoshow");
            GameId = TypeExtensions.ToString(json, "gameid");
            ExternalRefCode = TypeExtensions.ToString(json, "externalref");
        }
    }
    #endregion
}
