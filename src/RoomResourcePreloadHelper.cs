/*
 * Turns one or more encoded scripts into room commands and hands them all to a
 * RoomResourcePreloader in a single Preload call. Novel scripts go through one shared
 * NovelCommand; chat and light-novel scripts are decoded into one flat list. Each decoder gets an
 * identity transform, so message text passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class RoomResourcePreloadHelper
{
    public static void PreloadNovel(RoomResourcePreloader preloader, Action callback, Action<float> updateSubProgressCallback, params string[] data)
    {
        var novelCommand = new NovelCommand();
        foreach (var dat in data)
        {
            // The same NovelCommand takes the commands of every script in data, so the result
            // reflects all of them taken together, in order.
            var commands = RoomCommand.Decoder.NovelDecode(dat, x => x);
            foreach (var command in commands)
            {
                novelCommand.AssignCommand(command);
            }

            // Runs once per script, after that script's commands have all been assigned.
            novelCommand.SetupCommand();
        }

        preloader.Preload(novelCommand.GetCommand(), callback, updateSubProgressCallback);
    }

    public static void PreloadChat(RoomResourcePreloader preloader, Action callback, Action<float> updateSubProgressCallback, params string[] data)
    {
        var temp = new List<RoomCommand.ICommand>();
        foreach (var dat in data)
        {
            temp.AddRange(RoomCommand.Decoder.ChatDecode(dat, x => x).ToList());
        }

        preloader.Preload(temp, () => { callback?.Invoke(); }, updateSubProgressCallback);
    }

    public static void PreloadLightNovel(RoomResourcePreloader preloader, Action callback, params string[] data)
    {
        var temp = new List<RoomCommand.ICommand>();
        foreach (var dat in data)
        {
            temp.AddRange(RoomCommand.Decoder.LightNovelDecode(dat, x => x).ToList());
        }

        // No progress callback is passed, so Preload sends no per-asset progress here.
        preloader.Preload(temp, () => { callback?.Invoke(); }, null);
    }
}
