/*
 * Two plain data holders for the rating prompt, filled only through their constructors, with no
 * JSON reading.
 */
namespace Calrario.Model
{
    public class RateMeModel
    {
        public int Success { get; set; }
        public bool Completed { get; set; }
        public double NextDate { get; set; }

        /// <summary>
        /// Note that the argument order (completed, success, nextDate) differs from the order in
        /// which the properties are declared.
        /// </summary>
        public RateMeModel(bool completed, int success, double nextDate)
        {
            Completed = completed;
            Success = success;
            NextDate = nextDate;
        }
    }
    public class RateModel
    {
        public int PlayScore { get; set; }
        public bool RatedBefore { get; set; }
        public double NextRateDate { get; set; }
        public double FirstDayDate { get; set; }
        public bool IsFirstDay { get; set; }

        /// <summary>
        /// playCount is stored as PlayScore and firstDayRate as FirstDayDate; left out, the date
        /// arguments give 0 and isFirstDay gives false.
        /// </summary>
        public RateModel (int playCount, bool ratedBefore, double nextRateDate = 0.00D, bool isFirstDay = false, double firstDayRate = 0.00)
        {
            PlayScore = playCount;
            RatedBefore = ratedBefore;
            NextRateDate = nextRateDate;
            IsFirstDay = isFirstDay;
            FirstDayDate = firstDayRate;
        }
    }
}
