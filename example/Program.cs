using System;
using UnityEngine;

// The host's part: builds the scenes, starts from "Main Menu" and feeds standard input to the engine, one line a frame.
Scenes.Register();
Engine.Run("Main Menu");
string line;
while (!Application.HasQuit && (line = Console.ReadLine()) != null) Host.Feed(line);
