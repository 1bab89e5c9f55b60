// Runs the game from its start scene on the engine stand-in, driven by an input script.
using System;
using System.IO;
using Start;
using UnityEngine;

StartOptions options = StartOptions.Parse(args);
StartScene.Build(options);
using TextReader script = options.ScriptPath != null ? File.OpenText(options.ScriptPath) : Console.In;
EngineHost.Run(script);
return 0;
