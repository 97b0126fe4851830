// The phone: launches BabyLearn, then reads one command a line (tap ID, menu ID, back, wait MS) from
// standard input until its end, printing the screen at launch and after each command.
using Device;

var data = args.Length == 2 && args[0] == "--data" ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
var phone = new Phone(data);
Console.Write(phone.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0)
        Console.Write(phone.Do(line));
}
