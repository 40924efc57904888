// Stand-in for the Android phone: starts the app and reads one gesture a line from standard input,
// printing the top screen after each.
using DalbeTix.Host;

var phone = Phone.Boot(PhoneSettings.Parse(args));
foreach (var told in phone.Told)
    Console.WriteLine(told);
phone.OnTold = Console.WriteLine;
Console.Write(phone.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected)
        Console.WriteLine("> " + line);
    try
    {
        if (!phone.Do(line))
            break;
    }
    catch (Exception e)
    {
        Console.WriteLine($"the app failed: {e.GetType().Name}: {e.Message}");
    }
    Console.Write(phone.Screen());
}
