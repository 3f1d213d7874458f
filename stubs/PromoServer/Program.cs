// Starts the promo server stand-in on the loopback port given on the command line (5080 by default).
using System;
using System.Threading;

static class Program
{
    public static void Main(string[] args)
    {
        using var server = new PromoServer(args.Length > 0 ? int.Parse(args[0]) : 5080);
        Console.WriteLine("PromoServer: listening on 127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
