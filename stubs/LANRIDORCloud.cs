// Stands in for the publisher SDK's cloud sheets (LANRIDORCloud). The cloud can't be reached
// here: a book is read from its local copy, Sheets/<book>.json beside the program (an object of
// sheets, each an array of rows), and each load listener hears (book, false) for each local book.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

public static class LANRIDORCloud
{
    static readonly List<Action<string, bool>> listeners = new List<Action<string, bool>>();

    static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Sheets"); } }

    /// <summary>The rows of a sheet, each row's public fields filled by name; null where the book or sheet isn't there.</summary>
    public static T[] ReadSheet<T>(string book, string sheet) where T : new()
    {
        string file = Path.Combine(Folder, book + ".json");
        if (!File.Exists(file)) return null;
        using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
        {
            if (!doc.RootElement.TryGetProperty(sheet, out var rows)) return null;
            var result = new List<T>();
            foreach (var row in rows.EnumerateArray())
            {
                var item = new T();
                foreach (var cell in row.EnumerateObject())
                {
                    var field = typeof(T).GetField(cell.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (field != null) field.SetValue(item, cell.Value.Deserialize(field.FieldType));
                }
                result.Add(item);
            }
            return result.ToArray();
        }
    }

    public static void AddOnLoadListener(Action<string, bool> listener)
    {
        listeners.Add(listener);
        SdkLater.Run(() =>
        {
            if (!listeners.Remove(listener)) return;
            if (Directory.Exists(Folder))
                foreach (var file in Directory.GetFiles(Folder, "*.json"))
                    listener(Path.GetFileNameWithoutExtension(file), false);
        });
    }

    public static void RemoveOnLoadListener(Action<string, bool> listener)
    {
        listeners.Remove(listener);
    }
}
