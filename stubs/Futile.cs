// Stand-in for Futile, the game's sprite library: elements, sprites and containers; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

public static class Futile { public static readonly FAtlasManager atlasManager = new(); }

public class FAtlasManager
{
    readonly Dictionary<string, FAtlasElement> elements = new();

    public void AddElement(string name) => elements[name] = new() { name = name };

    public void LoadAtlas(string path)
    {
        // Reads a .txt beside the program and keeps only the frame names, as bare elements;
        // Futile's LoadAtlas also loads the texture and each frame's rectangle.
        byte[] json = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, path + ".txt"));
        foreach (XElement frame in XElement.Load(JsonReaderWriterFactory.CreateJsonReader(json, XmlDictionaryReaderQuotas.Max)).Element("frames").Elements()) AddElement(frame.Name.LocalName);
    }

    public FAtlasElement GetElementWithName(string name) => elements.TryGetValue(name, out FAtlasElement element) ? element : throw new KeyNotFoundException(name);
}

public class FAtlasElement { public string name; }

public class FNode
{
    public float x, y, rotation, scaleX = 1f, scaleY = 1f;
    public bool isVisible = true;
    internal FContainer container;

    public void MoveBehindOtherNode(FNode other)
    {
        container.children.Remove(this);
        container.children.Insert(container.children.IndexOf(other), this);
    }
}

public class FSprite : FNode
{
    public FAtlasElement element;
    public Color color;
    public float anchorX, anchorY;

    public FSprite(string elementName) => element = Futile.atlasManager.GetElementWithName(elementName);
}

public class FContainer : FNode
{
    public readonly List<FNode> children = new();

    public void AddChild(FNode node)
    {
        node.container?.RemoveChild(node);
        children.Add(node);
        node.container = this;
    }

    public void RemoveChild(FNode node)
    {
        if (children.Remove(node)) node.container = null;
    }
}
