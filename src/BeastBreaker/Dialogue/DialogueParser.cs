/*
 * Converts dialogue spreadsheet text into data. Rows are read as CSV and grouped by Conversation
 * ID. Each row becomes a line with actor, expression, text, optional name override, parsed
 * conditions, screen side, action type, and an effect with an optional enum argument. Conditions
 * are written as Type(id, value) calls joined by AND; ParseConditions splits them and
 * ParseCondition reads each into a typed condition. An unknown side, action, effect or effect
 * argument throws with the row's line number, so one bad row stops the whole parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using BeastBreaker.Data;
using BeastBreaker.Shared;

namespace BeastBreaker.Dialogue
{
    public static class DialogueParser
    {
        /// <summary>
        /// Stripped from both ends of call arguments: spaces, the closing parenthesis left on the
        /// last argument, and carriage returns.
        /// </summary>
        static char[] TRIM_CHARS = new char[] { ' ', ')', '\r' };

        /// <summary>
        /// Pares a csv file associating multiple dialogue IDs with their content.
        /// </summary>
        public static Dictionary<string, DialogueData> ParseDialogueDataFromCSV(string text)
        {
            var rows = CsvReader.Read(text);

            // Rows with an empty Conversation ID belong to no conversation and are dropped.
            var convoIds = rows
                .Select(x => x.GetColumn("Conversation ID"))
                .Where(x => !string.IsNullOrEmpty(x))
                .Distinct();

            Dictionary<string, DialogueData> result = new Dictionary<string, DialogueData>();

            foreach (var convoId in convoIds) {
                var lines = new List<DialogueLineData>();
                // Each conversation rescans all rows, so its lines follow the order the rows are
                // enumerated in.
                foreach (var row in rows.Where(x => x.GetColumn("Conversation ID") == convoId)) {
                    var lineData = new DialogueLineData();

                    lineData.actor = row.GetColumn("Actor");
                    
                    // The actor name Skip is stored as Skipper.
                    if (lineData.actor == "Skip") {
                        lineData.actor = "Skipper";
                    }

                    lineData.expression = row.GetColumn("Expression");
                    lineData.text = row.GetColumn("Line");

                    // An ArgumentException from reading this column is swallowed, leaving
                    // nameOverride at its default.
                    try {
                        lineData.nameOverride = row.GetColumn("Name Override");
                    } catch (ArgumentException exception) { }

                    // Whole-word AND becomes the newline that ParseConditions splits on, so "X(a,
                    // 1) AND MinRenown(3)" yields "X(a, 1) " and " MinRenown(3)"; the stray spaces
                    // are later trimmed by TRIM_CHARS.
                    var conditions = Regex.Replace(row.GetColumn("Condition"), @"\bAND\b", "\n");

                    // The condition type enum is stored as its int value in the data condition.
                    lineData.conditions = ParseConditions(conditions).Select(x => new DialogueDataCondition() {
                        id = x.id,
                        intValue = x.intValue,
                        type = (int)x.type
                    }).ToArray();

                    var side = row.GetColumn("Side");

                    // A blank side means None; any other text must parse as a DialogueSideOfScreen
                    // or the row throws.
                    if (string.IsNullOrEmpty(side)) {
                        lineData.side = DialogueSideOfScreen.None;
                    } else if (!Enum.TryParse(side, out lineData.side)) {
                        throw new System.Exception($"Invalid Side \"{side}\" on line {row.lineNumber}");
                    }

                    // Spaces are removed, so "Two Words" would match a member named TwoWords.
                    var actionStr = row.GetColumn("Action").Replace(" ", "");

                    // Unlike Side, an empty Action has no default and throws.
                    if (!Enum.TryParse(actionStr, out lineData.type)) {
                        throw new System.Exception($"Invalid Action \"{actionStr}\" on line {row.lineNumber}");
                    }

                    // Spaces are removed here, so the later Replace calls on effect names have no
                    // spaces left to strip.
                    var effectStr = row.GetColumn("Effect").Replace(" ", "");

                    if (string.IsNullOrEmpty(effectStr)) {
                        lineData.effect = DialogueEffectType.None;
                    } else if (effectStr.StartsWith("PlayMusic")) {
                        // "PlayMusic(X)" splits on '(' into "PlayMusic" and "X)". The trim removes
                        // ')', the first part selects the effect, and the second is parsed as a
                        // MusicTrack and stored as an int in effectEnum. Without a '(' only one
                        // part exists, and reading split[1] throws IndexOutOfRangeException.
                        var split = effectStr.Split(new[]{'(', ','});
                        var command = split[0].Trim(TRIM_CHARS).Replace(" ", "");
                        var id = split[1].Trim(TRIM_CHARS);

                        if (!Enum.TryParse(command, out lineData.effect)) {
                            throw new System.Exception($"Invalid Effect \"{command}\" on line {row.lineNumber}");
                        }

                        if (Enum.TryParse(id, out MusicTrack musicId)) {
                            lineData.effectEnum = (int)musicId;
                        } else {
                            throw new System.Exception($"Invalid MusicTrack \"{id}\" on line {row.lineNumber}");
                        }
                    } else if (effectStr.StartsWith("PlaySound")) {
                        // Same shape as PlayMusic, with the argument parsed as a DialogueSoundId.
                        var split = effectStr.Split(new[]{'(', ','});
                        var command = split[0].Trim(TRIM_CHARS).Replace(" ", "");
                        var id = split[1].Trim(TRIM_CHARS);

                        if (!Enum.TryParse(command, out lineData.effect)) {
                            throw new System.Exception($"Invalid Effect \"{command}\" on line {row.lineNumber}");
                        }

                        if (Enum.TryParse(id, out DialogueSoundId soundId)) {
                            lineData.effectEnum = (int)soundId;
                        } else {
                            throw new System.Exception($"Invalid sound \"{id}\" on line {row.lineNumber}");
                        }
                    } else if (effectStr.StartsWith("ShowOverlay")) {
                        // Same shape again, with the argument parsed as a DialogueOverlayId.
                        var split = effectStr.Split(new[]{'(', ','});
                        var command = split[0].Trim(TRIM_CHARS).Replace(" ", "");
                        var id = split[1].Trim(TRIM_CHARS);

                        if (!Enum.TryParse(command, out lineData.effect)) {
                            throw new System.Exception($"Invalid Effect \"{command}\" on line {row.lineNumber}");
                        }

                        if (Enum.TryParse(id, out DialogueOverlayId overlayId)) {
                            lineData.effectEnum = (int)overlayId;
                        } else {
                            throw new System.Exception($"Invalid overlay ID \"{id}\" on line {row.lineNumber}");
                        }
                    } else if (!Enum.TryParse(effectStr, out lineData.effect)) {
                        throw new System.Exception($"Invalid Effect \"{effectStr}\" on line {row.lineNumber}");
                    }

                    lines.Add(lineData);
                }
                // The IDs are distinct, so each conversation is written once.
                result[convoId] = new DialogueData() {
                    lines = lines
                };
            }

            return result;
        }

        /// <summary>
        /// Parses a string of conditions formatted as "Check(id, value)\nCheck(id, value)".
        /// </summary>
        public static DialogueCondition[] ParseConditions(string conditionsStr)
        {
            // Null or empty input yields an empty array rather than a single unreadable condition.
            if (string.IsNullOrEmpty(conditionsStr)) {
                return new DialogueCondition[0];
            }

            // Pieces are passed on untrimmed; ParseCondition trims each argument itself.
            var split = conditionsStr.Split('\n');

            var result = new List<DialogueCondition>();

            foreach (var condition in split) {
                result.Add(ParseCondition(condition));
            }

            return result.ToArray();
        }

        public static DialogueCondition ParseCondition(string condition)
        {
            // Splitting on '(' and ',' turns "X(a, 2)" into "X", "a" and " 2)", which the trims
            // reduce to X, a and 2.
            var split = condition.Split(new[]{'(', ','});

            var conditionTypeString = split[0].Trim(TRIM_CHARS);
            var idString = split[1].Trim(TRIM_CHARS);

            // -1 remains as the value unless the split yields exactly three parts, so one-argument
            // conditions and calls with extra arguments both get -1.
            int value = -1;

            if (split.Length == 3) {
                var valueString = split[2].Trim(TRIM_CHARS);
                if (!int.TryParse(valueString, out value)) {
                    throw new ArgumentException("Failed to parse int from " + valueString);
                }
            }

            // An unknown type name throws ArgumentException naming it.
            if (!Enum.TryParse(conditionTypeString, out DialogueConditionType conditionType)) {
                throw new ArgumentException("Invalid DialogueConditionType " + conditionTypeString);
            }

            // MinRenown carries its number as the first argument, so "MinRenown(5)" gives intValue
            // 5 while id stays the string "5".
            if (conditionType == DialogueConditionType.MinRenown) {
                if (!int.TryParse(idString, out value)) {
                    throw new ArgumentException("MinRenown: Failed to parse int from " + idString);
                }
            }

            return new DialogueCondition() {
                id = idString,
                type = conditionType,
                intValue = value
            };
        }
    }
}
