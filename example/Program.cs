// The start: does the host's part for one scenario file (README.md gives the format).
using System;
using System.IO;
using Newtonsoft.Json.Linq;

Example.Host.Run(JObject.Parse(File.ReadAllText(args[0])), Console.Out);
