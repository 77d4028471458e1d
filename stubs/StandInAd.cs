// The ad behind both ad SDK stand-ins (Audience Network and Google Mobile Ads): no ad server is
// reached. A load answers on the next frame of the Unity stand-in, as the real SDKs answer later;
// it loads when the id has the network's form, and otherwise fails with a message naming the id.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

internal class StandInAd
{
    private readonly string name;
    private readonly string id;
    private readonly string form;
    private bool loaded;

    /// <param name="name">the network and the kind of ad, as Show prints them</param>
    /// <param name="form">the pattern of the network's ids</param>
    public StandInAd(string name, string id, string form)
    {
        this.name = name;
        this.id = id;
        this.form = form;
    }

    public bool IsLoaded
    {
        get { return loaded; }
    }

    public void Load(Action onLoaded, Action<string> onFailed)
    {
        Engine.Post(delegate
        {
            loaded = Regex.IsMatch(id, form);
            if (loaded)
                onLoaded();
            else
                onFailed("No ad for id " + id);
        });
    }

    /// <summary>
    /// Shows the loaded ad, which its show uses up.
    /// </summary>
    public bool Show()
    {
        if (!loaded)
            return false;
        loaded = false;
        Debug.Log(name + " " + id + " shown");
        return true;
    }
}
