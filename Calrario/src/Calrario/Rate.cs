/*
 * Decides when to ask the player to rate the app, using a per-player RateModel kept in Storage
 * under a key that includes the player id. Setup must run before Check or RateUs, because both
 * read _rateModel. Times are milliseconds from a fixed epoch. A lower play-score threshold can
 * apply during the first day after a new player's setup. Declining sets a snooze date, and
 * accepting opens the store page and reports the rating when the app resumes.
 */
using System;

using Velleza;

using Calrario.Module;
using Calrario.Net;
using Calrario.Model;

namespace Calrario
{
    public class Rate
    {
        private static Rate _singleton;
        public static Rate Singleton
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new Rate();
                }
                return _singleton;
            }
        }

        /// <summary>
        /// Milliseconds in one day; every stored date is Now() plus a multiple of this.
        /// </summary>
        private const double ONEDAY = 86400000d;
        private RateModel _rateModel;
        private long _playerId;
        private int _minPlayScore;
        private int _firstDayMinPlayScore;
        private int _remindLaterDays;

        const string _rateV2StorageKey = "__rateV2Status__";

        static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(2019, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// The fields are set before the await, so Check can run on local data while the server
        /// call is pending. The server's RatedBefore then overwrites the local value and is saved.
        /// Because the method is async void, a failure from Api.Ask2Rate cannot be caught by the
        /// caller.
        /// </summary>
        public async void Setup(int firstDayPlayScore, int afterFirstDayPlayScore, int remindLaterDays, long playerId, bool isNewPlayer)
        {
            _firstDayMinPlayScore = firstDayPlayScore;
            _minPlayScore = afterFirstDayPlayScore;
            _remindLaterDays = remindLaterDays;
            _playerId = playerId;
            _rateModel = GetRateModel(_playerId);

            if (isNewPlayer)
            {
                _rateModel.IsFirstDay = true;
                _rateModel.FirstDayDate = Now() + ONEDAY;
                // Stored at once, so a score saved before the server answers keeps the first day.
                SaveRateModel(_rateModel, _playerId);
            }

            var rateFromServer = await Api.Ask2Rate(_playerId);
            _rateModel.RatedBefore = rateFromServer.RatedBefore;

            SaveRateModel(_rateModel, _playerId);
        }

        public bool Check()
        {
            if (_rateModel.RatedBefore)
            {
                return false;
            }

            long now = Now();

            // A snooze date set by declining in RateUs blocks the prompt until it passes.
            if (_rateModel.NextRateDate > now)
            {
                return false;
            }

            int playscore = _rateModel.PlayScore;
            if (_rateModel.IsFirstDay)
            {
                // An expired first-day window is switched off and saved, but this call still uses
                // the first-day threshold. For example, with thresholds 3 and 10, a score of 5
                // returns true on this call and false on later ones.
                if (_rateModel.FirstDayDate < now)
                {
                    _rateModel.IsFirstDay = false;
                    SaveRateModel(_rateModel, _playerId);
                }

                return playscore >= _firstDayMinPlayScore;
            }
            else
            {
                return playscore >= _minPlayScore;
            }
        }

        public void RateUs(bool decision, string appId, bool isSentEmail = false)
        {
            if (decision)
            {
                // Returning to the app after the store page triggers OnResume once, which reports
                // the rating and unsubscribes itself.
                GameActivity.ResumeEvent += OnResume;
                Device.OpenRateUrl(appId);
            }
            else
            {
                // For example, with remindLaterDays 3 the next prompt is 259200000 ms from now; if
                // an email was sent, the wait is 30 days.
                _rateModel.NextRateDate = Now() + (ONEDAY * (isSentEmail ? 30 : _remindLaterDays));
            }
            _rateModel.RatedBefore = decision;
            SaveRateModel(_rateModel, _playerId);
        }

        private RateModel GetRateModel(long playerId)
        {
            // A missing entry also replaces the _rateModel field and saves zeroed defaults before
            // they are returned.
            Dynamic data = Storage.Load<Dynamic>(_rateV2StorageKey + playerId.ToString(), null);
            if (data == null)
            {
                _rateModel = new RateModel(0, false, 0, false, 0);
                SaveRateModel(_rateModel, playerId);
                return _rateModel;
            }

            return new RateModel(
                data.ToInt("PlayScore"),
                data.ToBool("RatedBefore"),
                data.ToDouble("NextRateDate"),
                data.ToBool("IsFirstDay"),
                data.ToDouble("FirstDayDate")
            );
        }

        public void IncrementPlayScore(int amount)
        {
            // Reloads the stored model first, so any unsaved change in the in-memory model is
            // dropped before the amount is added.
            _rateModel = GetRateModel(_playerId);
            _rateModel.PlayScore += amount;
            SaveRateModel(_rateModel, _playerId);
        }

        private void SaveRateModel(RateModel model, long playerId)
        {
            Dynamic data = new Dynamic();
            data["PlayScore"] = model.PlayScore;
            data["RatedBefore"] = model.RatedBefore;
            data["NextRateDate"] = model.NextRateDate;
            data["IsFirstDay"] = model.IsFirstDay;
            data["FirstDayDate"] = model.FirstDayDate;
            Storage.Save(_rateV2StorageKey + playerId.ToString(), data);
        }

        static void OnResume()
        {
            Api.Rate();
            GameActivity.ResumeEvent -= OnResume;
        }
    }
}
