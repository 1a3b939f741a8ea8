/*
 * Reads the server's replies that start and end a purchase transaction into typed fields: the
 * start reply gives an id and a success flag, and the end reply gives the chip amount,
 * verification, completion and product group.
 */
using Velleza;

namespace Calrario.Model
{
    public class StartTransactionModel : JsonModel
    {
        public long TransactionId;
        public bool Success;

        public override void Deserialize(object json)
        {
            // A null reply returns before the base call, so every field keeps its previous value.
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
}
