/*
 * Decides when to offer a rate-the-app prompt to a player. Setup loads or creates a persisted
 * model, and Check asks the server and counts successes. Ready becomes true once enough successes
 * have accrued and the next allowed date has passed. Rate records the player's answer and saves
 * the model.
 */
using Velleza;
using System;

namespace Calrario
{
    [Obsolete("Not used any more, Use Rate instead")]
    public class RateMe
    {
        private static RateMe _singleton;

        private long _playerId;
        private int _minSuccess;
        private int _minDays;
        private long _successFrequency;
        private int _laterDays;
        private Model.RateMeModel _rateModel;
        private long _lastSuccessTime;

        /// <summary>
        /// Milliseconds in a day, matching the unit Now returns.
        /// </summary>
        private static double _oneDay = 1000 * 3600 * 24; //1000ms * 3600sec * 24 day
        private const string _rateStorageKey = "__rateStatus__";

        public static RateMe Singleton
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new RateMe();
                }

                return _singleton;
            }
        }

        public bool Ready { get; private set; }
        
        private static long Now()
        {
            // Milliseconds since a fixed epoch. Stored NextDate values are compared against it, so
            // changing the epoch would shift every saved date.
            return (long)(DateTime.UtcNow - new DateTime(2019, 1, 1)).TotalMilliseconds;
        }

        public void Setup(int minSuccess, int minDays, int successFrequency, int laterDays, long playerId)
        {
            _minSuccess = minSuccess;
            _minDays = minDays;
            // Converted from seconds to milliseconds so it can be compared with differences of Now
            // values.
            _successFrequency = (successFrequency * 1000);
            _laterDays = laterDays;
            _playerId = playerId;

            _rateModel = GetRateModel(_playerId);
            if (_rateModel == null)
            {                
                // A new player's first prompt is delayed by minDays.
                _rateModel = new Model.RateMeModel(false, 0, Now() + (_minDays * _oneDay));
            }
            
            Check();
        }

        private async void Check()
        {
            // _lastSuccessTime is not persisted and starts at 0 each run, so this gate only spaces
            // checks within a single run.
            if (_rateModel.Completed || (Now() - _lastSuccessTime) < _successFrequency)
            {
                return;
            }

            var result = await Net.Api.Ask2Rate(_playerId);
            _rateModel.Completed = result.RatedBefore;

            if (_rateModel.Completed)
            {
                Flush();
                return;
            }

            _rateModel.Success++;
            _lastSuccessTime = Now();
            Flush();

            // Ready is set only here, after the awaited server call, so callers must poll it after
            // Setup returns.
            if (_rateModel.Success >= _minSuccess && Now() >= _rateModel.NextDate)
            {
                Ready = true;
            }
        }

        public void Rate(bool decision, string appId)
        {
            if (decision)
            {
                // The server is notified only when the app resumes, in OnResume, which
                // unsubscribes itself so it runs once.
                GameActivity.ResumeEvent += OnResume;
                Device.OpenRateUrl(appId);
                _rateModel.Completed = true;
            }
            else
            {
                // Declining pushes the next prompt laterDays ahead and restarts the success count
                // from zero.
                _rateModel.NextDate = Now() + (_oneDay * _laterDays);
                _rateModel.Success = 0;
            }

            Ready = false;
            Flush();
        }

        private void Flush()
        {
            SaveRateModel(_rateModel, _playerId);
        }

        public static Model.RateMeModel GetRateModel(long playerId)
        {
            var data = Storage.Load<Dynamic>(_rateStorageKey + playerId, null);

            if (data != null)
            {
                return new Model.RateMeModel(data.ToBool("Completed"), data.ToInt("Success"), data.ToLong("NextDate"));
            }

            return null;
        }

        public static void SaveRateModel(Model.RateMeModel model, long playerId)
        {
            var data = new Dynamic
            {
                ["Completed"] = model.Completed,
                ["Success"] = model.Success,
                ["NextDate"] = model.NextDate
            };

            Storage.Save(_rateStorageKey + playerId, data);
        }

        private static void OnResume()
        {
            Net.Api.Rate();
            GameActivity.ResumeEvent -= OnResume;
        }
    }
}
