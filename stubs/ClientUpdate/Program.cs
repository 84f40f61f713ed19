// Stand-in for the updater that Nbap starts when the licence server names another version. It only
// says that it ran; there is no update to fetch here.
using System;

static class Program
{
    static void Main()
    {
        Console.WriteLine("ClientUpdate started: there is no update here.");
    }
}
