/*
 * Extension helpers for WPF element trees and XML attributes. GetVisualParent climbs from an
 * element to the nearest ancestor whose exact type is T, using logical parents where they exist
 * and a reflected VisualParent property where they don't, while GetFirstDescendantBreadthFirst
 * searches downward level by level through visual children. GetValueFromAttribute reads an
 * attribute as one of a fixed set of types, falling back to a default when the attribute is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using Framework.Publishing;
using Framework.Publishing.Descriptors;

namespace System {
    public static class PublishingExtensions {
        #region Methods
        #region VisualTreeHelper Methods
        /// <summary>
        /// Starts the search at the element itself, so an element of exact type T returns itself.
        /// </summary>
        public static T GetVisualParent<T>(this UIElement element)
         where T : UIElement {
            return (element.GetVisualParent<T>(element));
        }
        public static T GetVisualParent<T>(this UIElement sender, DependencyObject obj)
         where T : UIElement {
            if (sender != null) {
                // Exact type comparison: an ancestor whose type merely derives from T is not
                // matched. When obj matches, sender is returned, not obj.
                if (obj.GetType() != typeof(T)) {
                    Type t = typeof(T);
                    // Logical parent first; the reflected VisualParent path runs only when obj has
                    // none.
                    DependencyObject parent = LogicalTreeHelper.GetParent(obj);

                    if (parent == null) {
                        // VisualParent is read through reflection because it is not public on WPF
                        // elements, and it is read from sender, not from obj.
                        parent = sender.GetType().GetProperty("VisualParent", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.CreateInstance | BindingFlags.Static).GetValue(sender, null) as DependencyObject;

                        if (parent != null) {
                            DependencyObject parentHolder = default(DependencyObject);

                            // Each step climbs one visual parent and then moves to that parent's
                            // logical parent when it has one; the loop ends at a match or when no
                            // parent remains.
                            while (parent.GetType() != t) {
                                parent = parent.GetType().GetProperty("VisualParent", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.CreateInstance | BindingFlags.Static).GetValue(parent, null) as DependencyObject;

                                if (parent == null) {
                                    break;
                                }

                                parentHolder = LogicalTreeHelper.GetParent(parent);

                                if (parentHolder != null) {
                                    parent = parentHolder;
                                }
                            }
                        }
                    }

                    // Finishes along logical parents; null comes back when the chain ends without
                    // a match, as it does for a null sender.
                    while (parent != null && parent.GetType() != t)
                        parent = LogicalTreeHelper.GetParent(parent);

                    return (parent as T);
                } else {
                    return (sender as T);
                }
            }

            return (null);
        }
        /// <summary>
        /// Collects matches depth-first in child order and does not search below a match, so a T
        /// nested inside another T is left out.
        /// </summary>
        private static IEnumerable<T> GetVisualTree<T>(this UIElement sender, DependencyObject obj)
         where T : UIElement {
            List<T> retval = new List<T>();
            int childrenCount = VisualTreeHelper.GetChildrenCount(obj);

            for (int i = 0; i < childrenCount; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if ((child != null) && (child is T))
                    retval.Add((child as T));
                else
                    retval.AddRange(GetVisualTree<T>(sender, child));
            }

            return (retval);
        }
        #endregion VisualTreeHelper Methods

        #region XAttribute/Element Methods
        /// <summary>
        /// Handles only string, double, bool, ProcessingState, MediaType and Guid; any other T
        /// reaches the cast holding a plain object and throws InvalidCastException. A missing
        /// attribute gives an empty string, 0, false, Waiting, Both or an empty Guid.
        /// </summary>
        public static T GetValueFromAttribute<T>(this XElement element, string name) {
            object result = new object();
            Type tType = typeof(T);

            if (tType == typeof(string)) {
                if (element.HasAttribute(name)) {
                    result = element.Attribute(name).Value;
                } else {
                    result = string.Empty;
                }
            } else if (tType == typeof(double)) {
                double parsedDouble = 0;

                if (element.HasAttribute(name)) {
                    // A value that fails to parse gives 0, since TryParse resets its output, so
                    // "abc" reads as 0; bool and Guid behave the same way with false and an empty
                    // Guid.
                    Double.TryParse(element.Attribute(name).Value, out parsedDouble);
                }

                result = parsedDouble;
            } else if (tType == typeof(bool)) {
                bool parsedBool = false;

                if (element.HasAttribute(name)) {
                    Boolean.TryParse(element.Attribute(name).Value, out parsedBool);
                }

                result = parsedBool;
            } else if (tType == typeof(ProcessingState)) {
                ProcessingState parsedState = ProcessingState.Waiting;

                if (element.HasAttribute(name)) {
                    // Parsing ignores case; on failure the result is the member valued zero, not
                    // the Waiting fallback, and a numeric string parses even if no member has that
                    // value.
                    Enum.TryParse(element.Attribute(name).Value, true, out parsedState);
                }

                result = parsedState;
            } else if (tType == typeof(MediaType)) {
                MediaType parsedType = MediaType.Both;

                if (element.HasAttribute(name)) {
                    Enum.TryParse(element.Attribute(name).Value, true, out parsedType);
                }

                result = parsedType;
            } else if (tType == typeof(Guid)) {
                Guid parseGuid = new Guid();

                if (element.HasAttribute(name)) {
                    Guid.TryParse(element.Attribute(name).Value, out parseGuid);
                }

                result = parseGuid;
            }

            return (T)result;
        }
        #endregion XAttribute/Element Methods

        #region Visual Extensions
        /// <summary>
        /// Throws ArgumentNullException for a null start; the start itself is never tested, only
        /// its descendants.
        /// </summary>
        public static TDescendant GetFirstDescendantBreadthFirst<TDescendant>(this DependencyObject dependencyObject) where TDescendant : DependencyObject {
            if (dependencyObject == null)
                throw new ArgumentNullException();

            return GetFirstDescendantBreadthFirst<TDescendant>(GetAllChildren(dependencyObject));
        }

        /// <summary>
        /// Each call checks one whole level in child order and recurses into the next, so a
        /// shallower match wins over a deeper one and the recursion depth equals the depth
        /// searched; an empty level ends the search with null. Unlike GetVisualParent, OfType also
        /// matches types derived from TDescendant.
        /// </summary>
        private static TDescendant GetFirstDescendantBreadthFirst<TDescendant>(IEnumerable<DependencyObject> descendants) where TDescendant : DependencyObject {
            // If no descendants, return null and stop recursing
            if (!descendants.Any())
                return default(TDescendant);

            TDescendant match = descendants.OfType<TDescendant>().FirstOrDefault();

            // The next level, built lazily from the children of every node in this level.
            return match != null ? match : GetFirstDescendantBreadthFirst<TDescendant>(descendants.SelectMany(GetAllChildren));
        }

        private static IEnumerable<DependencyObject> GetAllChildren(DependencyObject dependencyObject) {
            return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(dependencyObject)).Select(i => VisualTreeHelper.GetChild(dependencyObject, i));
        }
        #endregion Visual Extensions
        #endregion Methods
    }
}
