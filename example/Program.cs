// The example host: reads commands from standard input, one a line, and runs the game's frames.
var host = new Host();
string line;
while ((line = System.Console.ReadLine()) != null && host.Run(line)) { }
