/*
 * Runs the example as a console loop. It starts the engine, fills the catalog, registers the
 * scenes and loads the main menu. Then it lets frames run after each click and after the first
 * load, and prints the scene name and its clickable objects.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BeastBreaker.Example
{
    // Starts the loop, loads the main menu and clicks the button named on each typed line; the game's log goes to the console
    public static class Program
    {
        /// <summary>
        /// The frame budget Settle passes to RunUntil after each input.
        /// </summary>
        const int FramesPerInput = 180;

        public static void Main()
        {
            EngineLoop.Start();
            GameScenes.FillCatalog();
            GameScenes.RegisterScenes();
            SceneManager.LoadScene(GameScenes.MainMenu);
            Settle();

            string line;
            // The loop ends when the game requests quit or when standard input reaches its end and
            // ReadLine returns null.
            while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
            {
                // Blank or whitespace-only lines are skipped without running any frames.
                if (line.Trim().Length == 0)
                    continue;

                GameObject button = GameScenes.FindButton(line.Trim());
                if (button == null)
                    Console.WriteLine($"> No button \"{line.Trim()}\" on screen");
                else
                    GameScenes.Click(button);
                Settle();
            }
        }

        static void Settle()
        {
            // The quit flag is the stop condition, and FramesPerInput is the frame limit.
            EngineLoop.RunUntil(() => EngineLoop.quitRequested, FramesPerInput);
            // Nothing is printed once quit is requested.
            if (!EngineLoop.quitRequested)
                Console.WriteLine($"> Scene \"{SceneManager.GetActiveScene().name}\", buttons: {string.Join(", ", GameScenes.Clickables().Select(x => x.name))}");
        }
    }
}
