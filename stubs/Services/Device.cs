// Stand-ins for the device: the maker's local notifications (JalsaZo.Device.xNotifications, kept in a
// file beside the save, as the device keeps them), the store's rate prompt and the vibration.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JalsaZo.Time
{
    public static class xTime
    {
        public static class AFK
        {
            public enum AFKSessionParam
            {
                Minuts
            }
        }
    }
}

namespace JalsaZo.Device
{
    public static class xNotifications
    {
        public static List<(string Text, DateTimeOffset Due)> Pending = new List<(string, DateTimeOffset)>();

        static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath, "notifications.txt");

        public static void Launch()
        {
            Pending = File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Select(p => (p[1], DateTimeOffset.FromUnixTimeSeconds(long.Parse(p[0])))).ToList()
                : new List<(string, DateTimeOffset)>();
        }

        public static void CancelAll()
        {
            Console.WriteLine("xNotifications: cancelled " + Pending.Count);
            Pending.Clear();
            Write();
        }

        public static void Add(string text, int delay, Time.xTime.AFK.AFKSessionParam unit)
        {
            DateTimeOffset due = DateTimeOffset.Now.AddMinutes(delay);
            Pending.Add((text, due));
            Write();
            Console.WriteLine("xNotifications: " + due.ToString("yyyy-MM-dd HH:mm") + " " + text);
        }

        static void Write() => File.WriteAllLines(FilePath, Pending.Select(p => p.Due.ToUnixTimeSeconds() + "\t" + p.Text));
    }
}

namespace JalsaZo.RateUs
{
    public static class RateUs
    {
        public static int Shown;

        public static void Show()
        {
            Shown++;
            Console.WriteLine("RateUs: the store's rate prompt");
        }
    }
}

public static class DeviceUtils
{
    public static int Vibrations;

    public static void Vabrate()
    {
        Vibrations++;
        Console.WriteLine("DeviceUtils: vibrate");
    }
}
