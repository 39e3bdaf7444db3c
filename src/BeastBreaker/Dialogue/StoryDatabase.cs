/*
 * Stories keyed by id, loaded from a text asset's JSON, with membership checks, a count and lookup
 * by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Properties;
using Unity.Serialization.Json;
using UnityEngine;

namespace BeastBreaker.Dialogue
{
    [GeneratePropertyBag]
    public class StoryDatabase
    {
        [CreateProperty]
        Dictionary<string, DialogueStory> stories = new Dictionary<string, DialogueStory>();

        public IEnumerable<string> keys => stories.Keys;
        public IEnumerable<DialogueStory> values => stories.Values;

        public static StoryDatabase Load(TextAsset asset)
        {
            return JsonSerialization.FromJson<StoryDatabase>(asset.text);
        }

        public int Count => stories.Count;
        
        public bool Contains(string id)
        {
            // Checks the id against the dictionary's key collection.
            return keys.Contains(id);
        }

        public DialogueStory Get(string id)
        {
            // A missing id throws here, unlike ScriptMetadataDatabase.Get, which returns null.
            if (!stories.TryGetValue(id, out var story)) {
                throw new System.Exception("No Story with id " + id + " exists!");
            }

            return story;
        }

        public void Add(DialogueStory story)
        {
            // Guards against stories being null, although the field starts as an empty dictionary;
            // a duplicate id makes Dictionary.Add throw.
            stories ??= new Dictionary<string, DialogueStory>();
            stories.Add(story.id, story);
        }
    }
}
