// Starts the game: loads the Game scene, then plays typed commands from standard input, one a line,
// printing after each what the screen shows. PLAYERPREFS_FILE sets where saved data is kept.
using System;

Game.Start(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json");
Console.WriteLine(Game.Status());
for (string line; (line = Console.ReadLine()) != null;)
{
    if (line.Trim().Length == 0) continue;
    try { Console.WriteLine(Game.Do(line)); }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine(Game.Usage); }
}
