using System;
using System.Threading;
using UnityEngine;

namespace Run
{
    /// <summary>
    /// Starts the game headless: builds the scene and runs the frame loop in real time until the
    /// game quits, or for --seconds N and then quits it as the player closing the app would.
    /// Escape typed on the terminal is the back key.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var seconds = 0f;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--seconds")
                    seconds = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
            }

            Debug.Log("data folder: " + Application.persistentDataPath);
            new Thread(ReadKeys) { IsBackground = true }.Start();

            SceneBuilder.Start();
            EngineLoop.Run(seconds, true);

            if (!EngineLoop.QuitRequested)
                Application.Quit();

            Debug.Log("quit");
            return 0;
        }

        /// <summary>
        /// Escape on the terminal (or byte 27 on redirected input) becomes a key-up of
        /// KeyCode.Escape on the next frame.
        /// </summary>
        private static void ReadKeys()
        {
            if (!Console.IsInputRedirected)
            {
                while (true)
                {
                    if (Console.ReadKey(true).Key == ConsoleKey.Escape)
                        Input.SimulateKeyUp(KeyCode.Escape);
                }
            }

            int key;
            while ((key = Console.In.Read()) >= 0)
            {
                if (key == 27)
                    Input.SimulateKeyUp(KeyCode.Escape);
            }
        }
    }
}
