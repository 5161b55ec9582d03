using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

// The host's part for the UI Extensions controls: a canvas with a circle, a diamond graph, and a VR cursor
// that the mouse moves over a button and clicks.
public static class Program
{
    static T Add<T>(Transform canvas, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(canvas, false);
        return go.AddComponent<T>();
    }

    // The mesh's vertex and index counts and its points' nearest and farthest distance from the centre.
    static void Print(string name, Graphic graphic)
    {
        VertexHelper mesh = graphic.PopulateMesh();
        float near = float.MaxValue, far = 0;
        var v = new UIVertex();
        for (int i = 0; i < mesh.currentVertCount; i++)
        {
            mesh.PopulateUIVertex(ref v, i);
            near = Math.Min(near, v.position.magnitude);
            far = Math.Max(far, v.position.magnitude);
        }
        Console.WriteLine($"{name}: {mesh.currentVertCount} vertices, {mesh.currentIndexCount} indices, {near:0.##} to {far:0.##} from the centre");
    }

    public static void Main()
    {
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>().transform;
        var circle = Add<UICircle>(canvas, "Circle");
        Print("filled circle", circle);
        circle.fill = false;
        Print("ring", circle);
        var diamond = Add<DiamondGraph>(canvas, "Diamond");
        diamond.up = 0.5f;
        diamond.right = 0.75f;
        diamond.down = 0.25f;
        Print("diamond graph", diamond);

        var cursor = new GameObject("Cursor").AddComponent<VRCursor>();
        cursor.xSens = cursor.ySens = 0.01f;
        cursor.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        var button = Add<Button>(canvas, "Button");
        button.gameObject.AddComponent<BoxCollider>();
        button.transform.position = new Vector3(5.4f, 8.6f, 0);   // under the cursor when the mouse is at the screen's centre
        button.onClick.AddListener(() => Console.WriteLine("button clicked"));
        foreach (string command in new[] { "touch 10 10", "drag 50 50", "release", "wait 0.1" })
            Host.Execute(command);
        Console.WriteLine("cursor at " + cursor.transform.position + ", over " + VRInputModule.targetObject.name);
        Host.Execute("tap 50 50");
    }
}
