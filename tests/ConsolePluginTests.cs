/*
 * Exercises the console variable list and the change notification of a single variable. Where a
 * failing delegate's log is checked, Console output is redirected. Test parallelization is off for
 * the assembly, so swapping Console.Out in one test cannot catch another test's output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LunarConsolePlugin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConsolePluginTests
{
    [Fact]
    public void CVarListAddsFindsRemovesAndEnumerates()
    {
        var list = new CVarList();
        var speed = new CVar("speed", "1");
        var money = new CVar("money", "0");
        list.Add(speed);
        list.Add(money);

        // Find is called here both with an Id and with a name, and ToArray keeps insertion order.
        Assert.NotEqual(speed.Id, money.Id);
        Assert.Same(money, list.Find(money.Id));
        Assert.Same(speed, list.Find("speed"));
        Assert.Equal(new[] { speed, money }, list.ToArray());

        Assert.True(list.Remove(speed.Id));
        // A second Remove of an id that is already gone returns false rather than throwing.
        Assert.False(list.Remove(speed.Id));
        Assert.Null(list.Find("speed"));
        Assert.Equal(new[] { money }, list.ToArray());
    }

    [Fact]
    public void ChangedValueReachesEveryDelegate()
    {
        var cvar = new CVar("speed", "1");
        var seen = new List<string>();
        cvar.AddDelegate(c => seen.Add("a:" + c.Value));
        cvar.AddDelegate(c => seen.Add("b:" + c.Value));

        cvar.Value = "2";
        // Assigning the same value again must not notify, so each delegate appears only once.
        cvar.Value = "2";

        Assert.Equal(new[] { "a:2", "b:2" }, seen);
    }

    [Fact]
    public void ThrowingDelegateIsLoggedAndTheRestStillRun()
    {
        var cvar = new CVar("fans", "1");
        bool reached = false;
        cvar.AddDelegate(c => throw new InvalidOperationException("broken"));
        cvar.AddDelegate(c => reached = true);
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // The error is written to Console.Out, so it is captured here and restored in finally even
        // if the setter throws.
        Console.SetOut(output);
        try
        {
            cvar.Value = "2";
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.True(reached);
        Assert.Contains("Exception while calling value changed delegate for 'fans'", output.ToString());
        Assert.Contains("broken", output.ToString());
    }

    [Fact]
    public void DelegateRemovedWhileNotifyingIsSkipped()
    {
        var cvar = new CVar("price", "1");
        var seen = new List<string>();
        CVarChangedDelegate second = c => seen.Add("second");
        cvar.AddDelegate(c =>
        {
            seen.Add("first");
            // Removing the second delegate from inside the first skips it for this change too, not
            // only for the next one; the third still runs both times.
            cvar.RemoveDelegate(second);
        });
        cvar.AddDelegate(second);
        cvar.AddDelegate(c => seen.Add("third"));

        cvar.Value = "2";
        cvar.Value = "3";

        Assert.Equal(new[] { "first", "third", "first", "third" }, seen);
    }
}
