/*
 * Builds the start scene and runs it until the start page is shown. It then prints the current
 * page's name, whether the menu music is playing, whether the page has a pop-up open, the stored
 * launch count and the language prefix.
 */
using System;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Pages;
using UnityEngine;

namespace letters.Example
{
    /// <summary>
    /// Starts the game as the Unity player would and prints what the start menu shows.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var application = StartScene.Build();
            StartScene.RunUntilShown();

            var page = NavigationControllerBase.Pages[NavigationControllerBase.CurrentPageIndex];
            // True only if some AudioSource on the application object has that clip loaded and is
            // playing right now.
            var music = application.GetComponents<AudioSource>().Any(a => a.clip != null && a.clip.name == "Sounds/BackgroundMusic/MenuSound" && a.isPlaying);
            Console.WriteLine("Page shown: " + page.name);
            Console.WriteLine("Menu music playing: " + music);
            Console.WriteLine("Baby-mode promo pop-up open: " + (page.PopUps.Count > 0));
            Console.WriteLine("Launch count: " + application.AppOptions.LaunchCount);
            Console.WriteLine("Language prefix: " + (application.PrefixLanguage == string.Empty ? "(none)" : application.PrefixLanguage));
        }
    }
}
