/*
 * Shows Unity log messages in an on-screen panel. While the component is enabled, each message
 * from Application.logMessageReceived is stored as an entry. OnGUI draws every entry in a
 * scrollable column on the right edge, tinted by severity, each with a button that shows or hides
 * its stack trace.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameLogView : MonoBehaviour
{
    private class LogEntry
    {
        public string text;
        public string stacktrace;
        public LogType logType;
        public bool showStacktrace;
    }

    private readonly List<LogEntry> log = new List<LogEntry>();
    private Vector2 scrollPosition;
    private GUIStyle windowStyle;

    private void OnEnable()
    {
        Application.logMessageReceived += OnLogMessageReceived;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= OnLogMessageReceived;
    }

    private void OnGUI()
    {
        // The style is built on the first OnGUI call, since GUI.skin is only usable inside OnGUI.
        // A 2x2 texture of 94 percent opaque black gives the box its dark fill.
        if (windowStyle == null)
        {
            windowStyle = new GUIStyle(GUI.skin.box);

            Color darkColor = new Color(0, 0, 0, 0.94f);

            Texture2D bgTexture = new Texture2D(2, 2);
            bgTexture.SetPixels(new Color[] { darkColor, darkColor, darkColor, darkColor });
            bgTexture.Apply();

            windowStyle.normal.background = bgTexture;
        }

        const int PADDING = 50;
        const int WIDTH = 300;

        // A right-aligned column 300 pixels wide starting 50 pixels down; on a 1920 by 1080 screen
        // the rect is x 1620, y 50, height 1020.
        GUILayout.BeginArea(new Rect(Screen.width - WIDTH, PADDING, WIDTH, Screen.height - (PADDING + 10)));
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, false);

        GUILayout.BeginVertical(windowStyle);

        foreach (LogEntry entry in log)
        {
            Color textColor = Color.white;
            switch (entry.logType)
            {
                case LogType.Warning:
                    textColor = Color.yellow;
                    break;
                case LogType.Exception:
                case LogType.Error:
                    textColor = Color.red;
                    break;
            }

            GUI.color = textColor;

            GUILayout.BeginHorizontal();
            GUILayout.Label(entry.text);

            if (GUILayout.Button(entry.showStacktrace ? "-" : "+", GUILayout.Width(24)))
            {
                // LogEntry is a class, so flipping the flag changes the stored entry and persists
                // to the next frame.
                entry.showStacktrace = !entry.showStacktrace;
            }

            GUILayout.EndHorizontal();

            if (entry.showStacktrace)
            {
                GUILayout.Label(entry.stacktrace);
            }

            // Resetting the tint keeps each entry's color from carrying into the next entry or
            // into other GUI.
            GUI.color = Color.white;
        }

        GUILayout.EndVertical();

        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    private void OnLogMessageReceived(string condition, string stacktrace, LogType type)
    {
        log.Add(new LogEntry
        {
            text = condition,
            stacktrace = stacktrace,
            logType = type
        });
    }
}
