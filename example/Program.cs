// Starts the story editor as the engine would, shows the screen and passes each command on:
// click PATH, type PATH TEXT, mouse. The Exit button or the end of input ends it.
using System;
using UnityEngine;

var host = new Host();
Console.Write(host.Screen());
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    host.Command(line);
    Console.Write(host.Screen());
}
