// Stand-in for Futile, the game's sprite library: nodes, containers, sprites, triangle meshes and an atlas of blank elements.
using System.Collections.Generic;
using UnityEngine;

public class FNode
{
    public FContainer container;
    public Vector2 position;
    public Vector2 GetPosition() => position;
    public void SetPosition(Vector2 newPosition) => position = newPosition;
    public void MoveInFrontOfOtherNode(FNode otherNode) => MoveNextTo(otherNode, 1);
    public void MoveBehindOtherNode(FNode otherNode) => MoveNextTo(otherNode, 0);
    public void RemoveFromContainer()
    {
        container?.children.Remove(this);
        container = null;
    }
    void MoveNextTo(FNode otherNode, int offset)
    {
        if (container == null || otherNode.container != container) return;
        container.children.Remove(this);
        container.children.Insert(container.children.IndexOf(otherNode) + offset, this);
    }
}

public class FContainer : FNode
{
    public readonly List<FNode> children = new();
    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }
}

public class FAtlasElement
{
    public string name;
    public Vector2 uvBottomLeft = new(0f, 0f), uvTopLeft = new(0f, 1f), uvBottomRight = new(1f, 0f), uvTopRight = new(1f, 1f);
}

public class FAtlasManager
{
    readonly Dictionary<string, FAtlasElement> elements = new();
    public FAtlasElement GetElementWithName(string elementName)
    {
        // An unknown name creates and caches a blank element here, unlike Futile, which throws
        // when no loaded atlas holds that element.
        if (!elements.TryGetValue(elementName, out FAtlasElement element)) elements[elementName] = element = new FAtlasElement { name = elementName };
        return element;
    }
}

public static class Futile
{
    public static FAtlasManager atlasManager = new();
}

public class FSprite : FNode
{
    public FAtlasElement element;
    public Color color = new(1f, 1f, 1f);
    public FSprite(string elementName) => SetElementByName(elementName);
    public void SetElementByName(string elementName) => element = Futile.atlasManager.GetElementWithName(elementName);
}

public class TriangleMesh : FSprite
{
    public record struct Triangle(int a, int b, int c);

    public Triangle[] triangles;
    public Vector2[] vertices;
    public Vector2[] UVvertices;
    public TriangleMesh(string elementName, Triangle[] triangles, bool customColor, bool atlasedImage) : base(elementName)
    {
        this.triangles = triangles;
        int count = 0;
        foreach (Triangle triangle in triangles) count = System.Math.Max(count, System.Math.Max(triangle.a, System.Math.Max(triangle.b, triangle.c)) + 1);
        vertices = new Vector2[count];
        UVvertices = new Vector2[count];
    }
    public void MoveVertice(int ind, Vector2 pos) => vertices[ind] = pos;
}
