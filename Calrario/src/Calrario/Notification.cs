/*
 * Turns notification data into a parameter set stored in the static NotificationParams, which is
 * shared by every instance. Each Show method overwrites that field, so the latest call wins. Setup
 * installs the instance exposed as Singleton; the virtual methods let a subclass change or add
 * behaviour. Friend notifications are sorted into numeric Type codes from the relation, online
 * state, location and unread count.
 */
using System;
using System.Collections.Generic;

using Velleza;

using Calrario.Module;
using Calrario.Screen;
using Calrario.Model;

namespace Calrario
{
    public class Notification
    {
        public static Notification Singleton { get; private set; }

        protected static Dynamic NotificationParams;

        public static void Setup(Notification singleton) {
            Singleton = singleton;
        }

        public virtual void ShowInformation(Dynamic props)
        {
            // An "en" language picks the *_en keys; any other language falls back to the *_tr
            // keys.
            NotificationParams = new Dynamic {
				["Description"] = props.ToString(UserPreferences.Language == "en" ? "desc_en" : "desc_tr"),
				["Title"] = props.ToString(UserPreferences.Language == "en" ? "title_en" : "title_tr"),
				["Closeable"] = props.ToInt("cls")
			};
        }

        public virtual void ShowCustom(int logCode) { }

        public virtual void ShowCustom(Dynamic props, int logCode) { }

        public virtual void ShowError(Dynamic props) {
            NotificationParams = props;
        }
        
        public virtual void ShowAchivements(Dynamic props)
        {
            // Scans every achievement. If none matches props["id"], NotificationParams keeps its
            // previous value; if several match, the last match wins.
            for (int i = 0; i < ProfileModule.Achs.Count; i++)
            {
                if (props["id"].ToInt() == ProfileModule.Achs[i].id)
                {
                    NotificationParams = new Dynamic
                    {
                        ["Nick"] = ProfileModule.Achs[i].name,
                        ["Type"] = -6, /* ACH 2*/
                        ["Money"] = props["gift"]
                    };
                }
            }
        }

        public virtual void ShowInvite(object invite) {
            NotificationParams = new Dynamic
            {
                ["Nick"] = invite.ToString("name"),
                ["AvatarId"] = invite.ToLong("avatar"),
                ["Bet"] = invite.ToLong("bet"),
                ["Type"] = -100, /* Invite */
                ["Loc"] = invite.ToString("loc")
            };
        }

        public virtual void ShowFriend(Dynamic props, object friend)
        {
            // A null friend, or one that is not a FriendModel, clears the parameters instead of
            // leaving old ones.
            FriendModel player = friend as FriendModel;
            if (player == null)
            {
                NotificationParams = null; return;
            }

            try
            {
                Dynamic rootParameter = new Dynamic
                {
                    ["Nick"] = player.Nick,
                    ["AvatarId"] = player.AvatarId,
                    ["PlayerId"] = player.PlayerId
                };

                object loc = props["loc"];
                #region active
                // The checks run in order. A location containing "/" while online means in a room.
                // Otherwise a rel of 0 means invited and 1 means an incoming request. Otherwise,
                // with no rel and no location but a known online state, the result is a message,
                // online or offline.
                if (loc != null && loc.ToString().Contains("/") && (bool)props["online"] == true)
                {
                    rootParameter["Type"] = "-4"; /*online in room*/
                    rootParameter["Loc"] = props.ToString("loc");
                }
                #endregion 
                else if (props["rel"] != null && (int)props["rel"] <= 1)
                {
                    #region request
                    if ((int)props["rel"] == 0)
                    {
                        rootParameter["Type"] = -1; /*invited*/
                    }
                    else if ((int)props["rel"] == 1)
                    {
                        rootParameter["Type"] = -2; /*incoming request*/
                    }
                    #endregion
                }
                #region none request
                else if (props["rel"] == null && props["online"] != null && props["loc"] == null)
                {
                    // An unread count takes priority over the online state. For example, rel null,
                    // online true, loc null and unreadcount 2 gives Type -5.
                    if (props["unreadcount"] != null)
                        rootParameter["Type"] = -5; /* message */
                    else
                        rootParameter["Type"] = (bool)props["online"] ? -2: /* online */ -3;  /*offline */
                }
                #endregion
                else
                    rootParameter = null;
                

                NotificationParams = rootParameter;
            }
            catch (Exception e)
            {
                NotificationParams = null;
                // Casts such as (bool)props["online"] throw when the value has another type. In
                // that case the parameters are cleared and both inputs are logged as JSON, with an
                // empty string standing in for a null result.
                Analytics.Singleton.LogError(e, new Dictionary<string, string>
                {
                    { "Props", Json.stringify(props) ?? ""},
                    { "Player", Json.stringify(player) ?? ""}
                });
            }
        }
    }
}
