// The command runner: plays the host's part for a person at the console or for a test. Each command
// acts, runs frames at 60 per second, and answers with the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using GakeNeko;

namespace GakeNekoStart
{
    public class Game
    {
        public const string Help = "commands: tap | click NAME | type NAME TEXT | send OBJECT METHOD [ARG] | wait SECONDS | quit";

        /// <summary>Registers the scenes 0, 1 and 2, loads scene 0 and runs one frame (every Start done).</summary>
        public Game()
        {
            Engine.Reset();
            Engine.RegisterScene(0, Scene0.Build);
            Engine.RegisterScene(1, Scene1.Build);
            Engine.RegisterScene(2, Scene2.Build);
            Engine.LoadScene(0);
            Engine.Step();
        }

        /// <summary>Runs one command and returns the screen after it.</summary>
        public string Do(string command)
        {
            string note = Run(command.Trim());
            string screen = Screen();
            return note == null ? screen : note + "\n" + screen;
        }

        // Acts on the command; returns a line to show before the screen, or null.
        private string Run(string command)
        {
            string[] words = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "";
            string rest = words.Length > 1 ? words[1].Trim() : "";

            switch (verb)
            {
                case "tap":
                    Engine.Touch();
                    Engine.Step();
                    return null;

                case "click":
                {
                    var button = Find<Button>(rest);
                    if (button == null) return Missing("button", rest);
                    if (!button.interactable || !button.enabled) return "button " + rest + " is disabled";
                    Engine.Step(button.onClick.Invoke);
                    return null;
                }

                case "type":
                {
                    string[] parts = rest.Split(' ', 2);
                    string name = parts[0];
                    string text = parts.Length > 1 ? parts[1] : "";
                    var field = Find<InputField>(name);
                    if (field == null) return Missing("input field", name);
                    Engine.Step(() =>
                    {
                        field.text = text;
                        field.onEndEdit.Invoke(text);
                    });
                    return null;
                }

                case "send":
                {
                    string[] parts = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 2) return "usage: send OBJECT METHOD [ARG]";
                    var target = GameObject.Find(parts[0]);
                    if (target == null) return "no object " + parts[0];
                    Engine.Step(() => target.SendMessage(parts[1], parts.Length > 2 ? parts[2] : null));
                    return null;
                }

                case "wait":
                {
                    float seconds;
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                        return "usage: wait SECONDS";
                    Engine.Run(seconds);
                    return null;
                }

                default:
                    return Help;
            }
        }

        /// <summary>
        /// Every active Text and Button and every open dialog, one per line in creation order, then
        /// what the stand-ins printed since the last screen.
        /// </summary>
        public string Screen()
        {
            var lines = new List<string>();
            foreach (var go in Engine.Objects)
            {
                if (go == null || !go.activeInHierarchy) continue;

                var text = go.GetComponent<Text>();
                if (text != null && text.enabled)
                    lines.Add("text " + go.name + ": " + OneLine(text.text) + Alpha(text));

                var button = go.GetComponent<Button>();
                if (button != null)
                    lines.Add("button " + go.name + (button.interactable && button.enabled ? " [on]" : " [off]"));

                var field = go.GetComponent<InputField>();
                if (field != null)
                    lines.Add("input " + go.name + ": " + OneLine(field.text));

                var dialog = go.GetComponent<DialogBase>();
                if (dialog != null)
                    lines.Add("dialog " + go.name + " (" + dialog.state + ")");
            }
            foreach (var line in Engine.TakePrinted())
                lines.Add("> " + OneLine(line));
            return string.Join("\n", lines);
        }

        // The active component T on an object so named (the first made), else null.
        private static T Find<T>(string name) where T : Component
        {
            foreach (var go in Engine.Objects)
            {
                if (go != null && go.activeInHierarchy && go.name == name)
                {
                    var c = go.GetComponent<T>();
                    if (c != null) return c;
                }
            }
            return null;
        }

        private static string Missing(string kind, string name)
        {
            foreach (var go in Engine.Objects)
            {
                if (go != null && go.name == name) return kind + " " + name + " is not shown";
            }
            return "no " + kind + " " + name;
        }

        // A text faded below full alpha says so, e.g. " (alpha 0.00)" when faded out.
        private static string Alpha(Graphic graphic)
        {
            float a = graphic.color.a;
            return a < 1f ? " (alpha " + a.ToString("0.00", CultureInfo.InvariantCulture) + ")" : "";
        }

        private static string OneLine(string s)
        {
            return (s ?? "").Replace("\r", "").TrimEnd('\n').Replace("\n", " | ");
        }
    }
}
