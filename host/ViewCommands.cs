/*
 * Drives the binding sources from text commands. HandCollectionViews is hooked to BindingManager's
 * SourceAdded, and Box, Key, Axis and Member are called by the host's command parser. Member walks
 * a dotted path from a registered source through public instance properties, then sets, executes
 * or describes what it reaches. Describe and Format turn values into the printed text with the
 * invariant culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Gravity.DataBinding;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the views would do: read, set and execute the members of the binding sources, answer
    /// the message boxes, move the joystick and press keys; and, as the list views do, hand each
    /// setter-only ICollectionView property of a new source a view over its list.
    /// </summary>
    public static class ViewCommands
    {
        /// <summary>
        /// The list that each setter-only ICollectionView property of a source views, in the order
        /// they are handed: the skin panel's views before the main menu's carousel, whose refresh
        /// (the items' Index) stands while the main menu shows.
        /// </summary>
        static readonly Dictionary<string, string> CollectionViews = new Dictionary<string, string>
        {
            { "AchivementViewModel.AchivementView", "AchivementList" },
            { "AvatarViewModel.AvatarCollectionView", "AvatarList" },
            { "AvatarViewModel.HeadLabelCollectionView", "HeadLabelList" },
            { "AvatarViewModel.AvatarMainMenuCollectionView", "AvatarList" },
            { "DailyMissionViewModel.DailyMissionView", "DailyMissionList" },
            { "GameAssetsViewModel.CollectionView", "GameAssetsList" },
            { "MainMenuViewModel.GameSceneListCollection", "GameSceneList" },
            { "ScoreViewModel.CollectionView", "PlayersItemList" },
        };

        const BindingFlags Public = BindingFlags.Public | BindingFlags.Instance;

        /// <summary>
        /// The property name is the part of the key after the first dot. An entry applies only when
        /// the source's type name matches the part before the dot, the property is an
        /// ICollectionView and it has no getter. Both avatar list views are built over AvatarList.
        /// </summary>
        public static void HandCollectionViews(object source, string name)
        {
            foreach (var view in CollectionViews)
            {
                PropertyInfo property = source.GetType().GetProperty(view.Key.Substring(view.Key.IndexOf('.') + 1), Public);
                if (view.Key.StartsWith(source.GetType().Name + ".") && property != null
                    && property.PropertyType == typeof(ICollectionView) && !property.CanRead)
                {
                    PropertyInfo listProperty = source.GetType().GetProperty(view.Value, Public);
                    // Items is lazy, so the view reads the list property again on each enumeration
                    // and sees a list the source has replaced since.
                    property.SetValue(source, new CollectionView(Items(source, listProperty)));
                }
            }
        }

        /// <summary>The list's items as they are when the view enumerates them.</summary>
        static IEnumerable Items(object source, PropertyInfo list)
        {
            IEnumerable items = list.GetValue(source) as IEnumerable;
            if (items == null)
                yield break;
            foreach (object item in items)
                yield return item;
        }

        public static string Box(string answer)
        {
            MessageBoxManager boxes = MessageBoxManager.Instance;
            if (answer == null)
            {
                var text = new StringBuilder();
                if (boxes != null)
                {
                    // Shown boxes come before pending ones, each as key and described value,
                    // followed by the current screen state and open panels.
                    foreach (var box in boxes.Boxes.Concat(boxes.PendingBoxes))
                        text.AppendLine(box.Key + ": " + Describe(box.Value));
                }
                ScreenManagerEx screens = ScreenManagerEx.Instance;
                if (screens != null)
                    text.Append("screen: " + screens.CurrentState + "; panels: " + string.Join(", ", screens.OpenPanels));
                return text.Length == 0 ? "no boxes" : text.ToString().TrimEnd();
            }
            // Only the last shown box is answered, and only if it has a result callback. Any
            // answer other than exactly yes sends No, so box no and box maybe act alike.
            if (boxes == null || boxes.Boxes.Count == 0 || boxes.Boxes[boxes.Boxes.Count - 1].Value.resultCallback == null)
                return "no box to answer";
            var top = boxes.Boxes[boxes.Boxes.Count - 1];
            top.Value.resultCallback(answer == "yes" ? MessageBoxResult.Yes : MessageBoxResult.No);
            return top.Key + " answered " + answer;
        }

        public static string Key(string name)
        {
            // Enum.Parse is case-sensitive here, so the name must match a KeyCode member exactly,
            // such as Space, and an unknown name throws.
            Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name));
            return "pressed " + name;
        }

        public static string Axis(string name, string value)
        {
            Engine.SetAxis(name, float.Parse(value, CultureInfo.InvariantCulture));
            return name + " = " + value;
        }

        /// <summary>Source.Member[.Member...] with [i] for list items, optionally "= value".</summary>
        public static string Member(string line)
        {
            string path = line, value = null;
            // Splits at the first =, so the value may itself contain =. Take
            // AvatarViewModel.AvatarList[2].IsEquiped = true: the source is AvatarViewModel,
            // AvatarList[2] reads the list and takes item 2, and IsEquiped is set to true and
            // printed back as True.
            int equals = line.IndexOf('=');
            if (equals >= 0)
            {
                path = line.Substring(0, equals).Trim();
                value = line.Substring(equals + 1).Trim();
            }
            string[] parts = path.Split('.');
            object target = BindingManager.Instance.GetSource(parts[0]);
            if (target == null)
                return "unknown source: " + parts[0];
            for (int i = 1; i < parts.Length; i++)
            {
                string part = parts[i];
                int index = -1, bracket = part.IndexOf('[');
                if (bracket >= 0)
                {
                    index = int.Parse(part.Substring(bracket + 1, part.IndexOf(']') - bracket - 1), CultureInfo.InvariantCulture);
                    part = part.Substring(0, bracket);
                }
                PropertyInfo property = target.GetType().GetProperty(part, Public);
                if (property == null)
                    return "unknown member: " + part;
                // A value is assigned only on the last part and only without an index. Any other
                // part is read and the walk goes on, so a last part with [i] prints the item.
                if (value != null && i == parts.Length - 1 && index < 0)
                {
                    property.SetValue(target, Convert(value, property.PropertyType));
                    return path + " = " + Format(property.GetValue(target));
                }
                target = property.GetValue(target);
                if (index >= 0)
                    target = ((IEnumerable)target).Cast<object>().ElementAt(index);
            }
            // A path that ends at an ICommand runs it if CanExecute allows; any other value it
            // ends at is described.
            ICommand command = target as ICommand;
            if (command != null)
            {
                if (!command.CanExecute())
                    return path + ": cannot execute";
                command.Execute();
                return path + ": done";
            }
            return path + ": " + Describe(target);
        }

        static object Convert(string value, Type type)
        {
            // Enums parse by member name. Every other type goes through ChangeType with the
            // invariant culture, so true, 3 and 1.5 convert to bool, int and float.
            if (type.IsEnum)
                return Enum.Parse(type, value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A value, a list's items one a line, or an object's bindable properties.</summary>
        static string Describe(object value)
        {
            // Plain types are checked before IEnumerable, so a string prints whole rather than as
            // its characters.
            if (value == null || IsPlain(value.GetType()))
                return Format(value);
            IEnumerable list = value as IEnumerable;
            if (list != null)
            {
                var text = new StringBuilder();
                int i = 0;
                // Each item goes on its own line after its index, and nested lists are described
                // the same way.
                foreach (object item in list)
                    text.Append("\n  [" + i++ + "] " + Describe(item));
                return text.Length == 0 ? "(empty)" : text.ToString();
            }
            var members = new List<string>();
            // Objects show only their readable, non-indexed public instance properties and public
            // fields of plain types. Other members are skipped, so an object with none prints as
            // an empty string.
            foreach (PropertyInfo property in value.GetType().GetProperties(Public))
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0 && IsPlain(property.PropertyType))
                    members.Add(property.Name + "=" + Format(property.GetValue(value)));
            }
            foreach (FieldInfo field in value.GetType().GetFields(Public))
            {
                if (IsPlain(field.FieldType))
                    members.Add(field.Name + "=" + Format(field.GetValue(value)));
            }
            return string.Join(", ", members);
        }

        static bool IsPlain(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(TimeSpan);
        }

        static string Format(object value)
        {
            return value == null ? "null" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
