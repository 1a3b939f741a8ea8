using Velleza;

namespace Calrario.Model
{
    public class StartTransactionModel : JsonModel
    {
        public long TransactionId;
        public bool Success;

        public override void Deserialize(object json)
        {
            if (json == null) return;
            
            base.Deserialize(json);
            TransactionId = json.ToLong("transactionid");
            Success = json.ToBool("success");
        }
    }

    public class EndTransactionModel : JsonModel
    {
        public long ChipAmount;
        public bool Verified;
        public bool Completed;
        public int ProductGroupId;
        public override void Deserialize(object json)
        {
            if (json == null) return;

            base.Deserialize(json);
            // ChipAmount is the chip total reported by the server once the purchase transaction
            // ends.
            ChipAmount = json.ToLong("chip");
            Verified = json.ToBool("verified");
            Completed = json.ToBool("completed");
            ProductGroupId = json.ToInt("productGroupId");
        }
    }

    public class OfferModel : JsonModel
    {
        public int OfferId;
        public float Price;
        public long? Chip;
        public float? FakeChip;
        public string OfferBackgroundImage;
        public override void Deserialize(object json)
        {
            if (json == null) return;
            base.Deserialize(json);
            OfferId = json.ToInt("id");
            Price = json.ToFloat("price");
            // Chip and FakeChip stay null unless the payload has these keys, so null means the key
            // was absent, not zero.
            if (((Dynamic)json).ContainsKey("fakechipamount"))
                Chip = json.ToLong("fakechipamount");
            if (((Dynamic)json).ContainsKey("fakeprice"))
                FakeChip = json.ToLong("fakeprice");
            OfferBackgroundImage = json.ToString("fakechipamount");
        }
    }
}
