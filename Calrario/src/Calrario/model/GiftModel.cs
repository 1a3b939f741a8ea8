/*
 * Holds one gift read from JSON, with its descriptions in three languages, a level, group and
 * type, a chip amount and a picture path. Setting Id or Size rebuilds Path from the two, so the
 * order of assignments decides which path survives. LocaleLanguage picks the description that
 * matches the user's language on each read.
 */
using Velleza;

namespace Calrario.Model
{
    public class GiftModel : JsonModel
    {
        public bool Success;
        public string ErrorCode;
        public string ErrorMessage;
        public string Description;
        public string DescriptionEn;
        public string DescriptionDe;
        public int MinLevelId;
        public int GroupId;
        public int TypeId;
        public string Path;
        public long ChipAmount;
        public bool IsNew;
        public bool IsVersionEligible;
        private string _LocaleLanguage;
        private string _size;
        private int _id;

        public override void Deserialize(object json)
        {
            if (json == null) return;

            base.Deserialize(json);
            Description = json.ToString("desc");
            DescriptionEn = json.ToString("desc_en");
            DescriptionDe = json.ToString("desc_de");
            MinLevelId = json.ToInt("minlevel");

            Path = json.ToString("path");

            ChipAmount = json.ToLong("chip");
            // Id is set after Path, so for any positive id its setter calls RebuildPath and
            // replaces the "path" value read just before.
            Id = json.ToInt("id");
            IsNew = json.ToBool("isnew");
            TypeId = json.ToInt("typeid");
            GroupId = json.ToInt("groupid");

            // True when the running build is at least the gift's "version", e.g. build 120 against
            // version 115 gives true.
            IsVersionEligible = GameInfo.Build >= json.ToInt("version");
        }

        public string LocaleLanguage
        {
            get
            {
             // The field is reloaded from UserPreferences.Language on every read, so a value
             // stored through the setter never reaches the result.
             _LocaleLanguage = UserPreferences.Language;
 
              switch (_LocaleLanguage)
              {
               case "tr":
                  return Description;
               case "en":
                  return DescriptionEn;
               case "de":
                  return DescriptionDe;
               default:
                  // For a language other than tr, en or de, the language code itself is returned,
                  // not a description.
                  return _LocaleLanguage;
              }
            }
            set
            {
                _LocaleLanguage = value;
            }
        }

        public string Size
        {
            get
            {
                // Falls back to "large" while no size is set, so RebuildPath's null check on Size
                // never fails.
                return _size ?? "large";
            }
            set
            {
                _size = value;
                RebuildPath();
            }
        }

        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                RebuildPath();
            }
        }

        private void RebuildPath()
        {
            // Id 7 with no size set gives the file name g7-large.png; with Id 0 or below, Path
            // stays as it was.
            if (Size != null && Id > 0)
                Path = string.Format("http://test.games.example/okeyextra/html/static/gift/g{0}-{1}.png", Id, Size);
        }
    }
}
