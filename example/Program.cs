// Loads the game's scene and plays it: each line "SECONDS [NAME ...] [AXIS=VALUE ...]" runs that many
// seconds of frames with those buttons or keys held and those axes set, then prints one status line.
using System;

Scene scene = Scene.Build();
string line;
while ((line = Console.ReadLine()) != null)
    Console.WriteLine(scene.Run(line));
