/*
 * Drives the game without a player: it registers an ad callback, loads the game into one shared
 * CCGameView, then runs a fixed script of frame steps and single touches, printing a status line
 * after each. Touch presses a touch with a new id, holds it for a number of frames, releases it,
 * steps one more frame and reports. Show reads the MainControl.control singleton, so it only gives
 * meaningful output after LoadGame has run.
 */
using System;
using System.Collections.Generic;
using CocosSharp;
using RetroAction.Core;

namespace MobileHost
{
    /// <summary>
    /// Does the phone app's part on the CocosSharp stand-in: loads the game into a view,
    /// steps frames at 60 per second and touches the screen (320x180, y grows upward).
    /// </summary>
    class Program
    {
        static CCGameView view = new CCGameView();
        /// <summary>
        /// Pre-incremented in Touch, so the first touch gets id 1 and no two touches share an id.
        /// </summary>
        static int touchId;

        static void Frames(int n)
        {
            // Each step advances 1/60 s of game time, so Frames(120) is two seconds.
            for (int i = 0; i < n; i++) view.Step(1 / 60f);
        }

        static void Touch(string what, float x, float y, int frames)
        {
            List<CCTouch> touches = new List<CCTouch> { new CCTouch(++touchId, x, y) };
            view.TouchesBegan(touches);
            Frames(frames);
            view.TouchesEnded(touches);
            Frames(1);
            Show("touched " + what);
        }

        static void Show(string what)
        {
            MainControl game = MainControl.control;
            // A null pad is taken to mean the game is still loading; currentStage counts from
            // zero, so stage 0 prints as "stage 1".
            string screen = game.pad == null ? "loading" : game.canSetting() ? "title or pause" : "stage " + (game.currentStage + 1);
            string player = game.pad == null ? "" : string.Format(", player at ({0:F0}, {1:F0}), sword {2}", game.player.posx, game.player.posy, game.player.sword.sword_type);
            Console.WriteLine("{0}: {1}{2}", what, screen, player);
        }

        static void Main()
        {
            GameDelegate.AdShowing = () => Console.WriteLine("[ad] the ad service shows an ad");
            GameDelegate.LoadGame(view, EventArgs.Empty);
            Show("loaded");
            Frames(120);
            Show("after two seconds");
            // Coordinates are in the 320x180 screen space with y growing upward, so (160, 95) sits
            // just above the centre.
            Touch("New Game", 160, 95, 2);
            Frames(60);
            Touch("stick right", 70, 50, 60);
            Touch("jump", 250, 36, 10);
            Touch("attack", 296, 36, 5);
            Frames(60);
            Touch("pause", 112, 36, 2);
            Touch("pause", 112, 36, 2);
        }
    }
}
