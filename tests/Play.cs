using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A game started on a scene from a fresh data folder, driven by the host's commands.</summary>
    public sealed class Play
    {
        public string Data { get; }

        public Play(string scene, Action<string> before = null, params (string key, string value)[] online)
            : this(before, Args(scene, online)) { }

        static string[] Args(string scene, (string key, string value)[] online) =>
            online.SelectMany(o => new[] { "--online", o.key + "=" + o.value }).Prepend(scene).ToArray();

        Play(Action<string> before, string[] args)
        {
            Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Data);
            before?.Invoke(Data);
            Program.Start(args.Concat(new[] { "--data", Data }).ToArray());
        }

        /// <summary>Started with the host's start line (SCENE and options), saved data already there.</summary>
        public static Play Started(Action saved, params string[] args) =>
            new Play(data => { Engine.Reset(data); saved?.Invoke(); }, args);

        /// <summary>Starts on a scene with saved data already there, as a later start of the game would.</summary>
        public static Play With(string scene, Action saved, params (string key, string value)[] online) =>
            Started(saved, Args(scene, online));

        /// <summary>A start on a day already played: no daily reward.</summary>
        public static Play Returning(string scene, Action saved = null, params (string key, string value)[] online) =>
            With(scene, () => { PlayedToday(); saved?.Invoke(); }, online);

        /// <summary>Saved data of a returning player who has already played today.</summary>
        public static void PlayedToday()
        {
            PlayerPrefs.SetInt("KeepPlayDays", 3);
            PlayerPrefs.SetString("LastPlayDay", DateTime.Now.Date.ToShortDateString());
        }

        /// <summary>A level started with a quick restart: no title, no countdown, the race runs at once.</summary>
        public static Play Racing(string level, Action saved = null)
        {
            Play play = With(level, () => { PlayerPrefs.SetInt("QuickRestart", 1); saved?.Invoke(); });
            play.Do("wait 0.2");
            return play;
        }

        public static GameController Game => GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        public static PlayerController Player => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        public static object Field(object target, string name) => Scenery.Get(target, name);

        public static T Get<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();
        public static string Text(string path) => Get<TextMesh>(path).text;

        /// <summary>Runs host commands; an exception in the game's code fails the test.</summary>
        public string Do(params string[] commands)
        {
            string said = string.Join("\n", commands.Select(Session.Run));
            NoExceptions();
            return said;
        }

        public static void NoExceptions() => Assert.Empty(Engine.Exceptions.Select(e => e.ToString()));
    }
}
