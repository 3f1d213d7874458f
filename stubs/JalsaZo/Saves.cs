// The maker's library JalsaZo, which can't be fetched: saved variables over PlayerPrefs, written from
// their callers. Value reads the key, the default where it is absent, and writes and saves it.
using System.Globalization;
using UnityEngine;

namespace JalsaZo.Saves.Variables
{
    public class sint
    {
        readonly string key;
        readonly int defaultValue;

        public sint(string key, int defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public int Value
        {
            get => PlayerPrefs.GetInt(key, defaultValue);
            set
            {
                PlayerPrefs.SetInt(key, value);
                PlayerPrefs.Save();
            }
        }

        public override string ToString() => Value.ToString();
    }

    public class slong
    {
        readonly string key;
        readonly long defaultValue;

        public slong(string key, long defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public long Value
        {
            get => PlayerPrefs.HasKey(key) ? long.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture) : defaultValue;
            set
            {
                PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
                PlayerPrefs.Save();
            }
        }
    }

    public class sbool
    {
        readonly sint value;

        public sbool(string key, bool defaultValue)
        {
            value = new sint(key, defaultValue ? 1 : 0);
        }

        public bool Value { get => value.Value != 0; set => this.value.Value = value ? 1 : 0; }
    }
}
