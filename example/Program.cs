using System;
using System.Collections.Generic;
using System.Reflection;
using LorneLio;
using UnityEngine;

/// <summary>
/// The start: a short host that plays Unity's part, as in
/// dotnet run --project example -- [field=value]... [Method]...
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        AdManager ads = new GameObject("Ads").AddComponent<AdManager>();
        List<string> methods = new List<string>();
        foreach (string arg in args)
        {
            int equals = arg.IndexOf('=');
            if (equals < 0)
            {
                methods.Add(arg);
                continue;
            }
            string name = arg.Substring(0, equals);
            string value = arg.Substring(equals + 1);
            // As the Inspector would: a list takes comma-separated ids.
            FieldInfo field = typeof(AdManager).GetField(name);
            if (name == "platform")
                Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value);
            else if (field.FieldType == typeof(List<string>))
                field.SetValue(ads, new List<string>(value.Split(',')));
            else
                field.SetValue(ads, Convert.ChangeType(value, field.FieldType));
        }
        // The frame in which Unity calls Start.
        Engine.Update(0f);
        foreach (string name in methods)
        {
            Console.WriteLine("> " + name);
            object result = typeof(AdManager).GetMethod(name, Type.EmptyTypes).Invoke(ads, null);
            if (result != null)
                Console.WriteLine("returned " + result);
            for (int i = 0; i < 65; i++)
                Engine.Update(1f);
        }
    }
}
