/*
 * Maps names to lists of types held in numbered slots, in two separate static registries: a
 * primary one and a secondary one. Register and RegisterSecondary fill slots through TrySet, where
 * the first registration for a slot wins. Resolve and ResolveSecondary read them back through
 * Find, which lets primary lookups fall back to any filled slot of the name. Validate compares a
 * schema's types and enum values against the primary registry and logs one summary. Registrations
 * must be made before Resolve or Validate runs, or those calls will not see them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StringTable = Pelvedor.StringTable;

namespace A {
    /// <summary>
    /// One filled slot, pairing a registered type with its description text.
    /// </summary>
    internal sealed class TypeRegistration {
        public string Description;

        public Type Type;
    }

    internal static class TypeRegistry {
        internal static Type ContextType;
        /// <summary>
        /// Keys are compared case-insensitively, so names differing only in case share one list,
        /// whose index is the slot and whose null entries are unfilled gaps.
        /// </summary>
        private static Dictionary<string, List<TypeRegistration>> primaryTypes = new Dictionary<string, List<TypeRegistration>>(StringComparer.InvariantCultureIgnoreCase);
        private static Dictionary<string, List<TypeRegistration>> secondaryTypes = new Dictionary<string, List<TypeRegistration>>(StringComparer.InvariantCultureIgnoreCase);
        internal static string FirstKey = StringTable.Get(94185);
        internal static string SecondKey = StringTable.Get(94208);
        /// <summary>
        /// Empty, so Validate as shown skips no type by this name check.
        /// </summary>
        private static string[] ignoredNames = new string[0];

        internal static Dictionary<string, List<TypeRegistration>> PrimaryTypes {
            get {
                return primaryTypes;
            }
        }

        internal static Dictionary<string, List<TypeRegistration>> SecondaryTypes {
            get {
                return secondaryTypes;
            }
        }

        /// <summary>
        /// Pads the list with nulls up to the slot, then fills it only if empty; e.g. count 1 and
        /// index 3 adds three nulls (count 4) and fills slot 3. A filled slot is left unchanged and
        /// false is returned.
        /// </summary>
        private static bool TrySet(List<TypeRegistration> registrations, Type type, string description, int index) {
            while (registrations.Count <= index) {
                registrations.Add(null);
            }

            if (registrations[index] == null) {
                registrations[index] = new TypeRegistration {
                    Description = description,
                    Type = type
                };

                return true;
            }

            return false;
        }

        internal static Type Resolve(string name) {
            return Resolve(name, 0);
        }

        /// <summary>
        /// Returns null when nothing matches, so callers must handle it; e.g. slots [null, A] with
        /// index 0 or 5 both yield A through the fallback.
        /// </summary>
        internal static Type Resolve(string name, int index) {
            var item = Find(primaryTypes, name, index, true);

            if (item != null) {
                return item.Type;
            }

            // The same miss is logged as a warning in production and as an error in other
            // environments.
            if (AppSettings.Environment == Pelvedor.AMEnvironment.Production)
                Log.Warning(StringTable.Get(263358), name, index);
            else
                Log.Error(StringTable.Get(263358), name, index);

            return null;
        }

        /// <summary>
        /// Unlike Resolve, this matches only the exact slot and has no fallback to other slots.
        /// </summary>
        internal static Type ResolveSecondary(string name, int index) {
            var registration = Find(secondaryTypes, name, index, false);

            if (registration != null) {
                return registration.Type;
            }

            if (AppSettings.Environment == Pelvedor.AMEnvironment.Production)
                Log.Warning(StringTable.Get(263429), name, index);
            else
                Log.Error(StringTable.Get(263429), name, index);

            return null;
        }

        /// <summary>
        /// An unknown name gives null; an index past the end or an empty slot gives the first
        /// non-null entry when fallbackToAny is set, otherwise null.
        /// </summary>
        internal static TypeRegistration Find(Dictionary<string, List<TypeRegistration>> registry, string name, int index, bool fallbackToAny) {
            List<TypeRegistration> registrations;

            if (registry.TryGetValue(name, out registrations)) {
                if (index < registrations.Count) {
                    if (registrations[index] != null) {
                        return registrations[index];
                    }
                }

                if (fallbackToAny) {
                    return registrations.FirstOrDefault(IsRegistered);
                }
            }

            return null;
        }

        internal static void Register(Type type, string name) {
            // Shorthand that registers into slot 0 with a fixed description.
            Register(type, name, 0, StringTable.Get(87457));
        }

        internal static void Register(Type type, string name, int index, string description) {
            List<TypeRegistration> registrations;

            // The first registration of a name creates its slot list.
            if (!primaryTypes.TryGetValue(name, out registrations)) {
                registrations = new List<TypeRegistration>();
                primaryTypes.Add(name, registrations);
            }

            // A repeated slot keeps the earlier type and only logs a warning.
            if (!TrySet(registrations, type, description, index)) {
                Log.Warning(StringTable.Get(263506), name, index);
            }
        }

        internal static void RegisterSecondary(Type type, string name, int index, string description) {
            List<TypeRegistration> registrations;

            if (!secondaryTypes.TryGetValue(name, out registrations)) {
                registrations = new List<TypeRegistration>();
                secondaryTypes.Add(name, registrations);
            }

            if (!TrySet(registrations, type, description, index)) {
                Log.Warning(StringTable.Get(263593), name, index);
            }
        }

        /// <summary>
        /// Treats each enum item's Value as a slot index and reports items whose slot is past the
        /// end or null; returns null when every item is covered. E.g. values 0 and 2 against [X,
        /// null] make value 2 missing, giving a message with count 1.
        /// </summary>
        internal static string CheckItems(string name, List<Schema.SchemaEnumItem> items, List<TypeRegistration> registrations) {
            var missing = new List<string>();

            foreach (var enumItem in items) {
                TypeRegistration registration = null;

                if (enumItem.Value < registrations.Count) {
                    registration = registrations[enumItem.Value];
                }

                if (registration == null) {
                    missing.Add(string.Format(StringTable.Get(212557), enumItem.Value, enumItem.Name));
                }
            }

            if (missing.Count > 0) {
                return string.Format(StringTable.Get(263694), name, missing.Count, string.Join(StringTable.Get(83977), missing));
            }

            return null;
        }

        internal static void Validate(Schema schema) {
            if (schema == null) {
                return;
            }

            var optionalTypes = new List<string>();
            var missingTypes = new List<string>();
            var incompleteTypes = new List<string>();

            try {
                foreach (var entry in schema.Types) {
                    List<TypeRegistration> registrations;

                    // Names with primary registrations are checked slot by slot; names without
                    // them are reported as missing or optional unless obsolete or ignored.
                    if (PrimaryTypes.TryGetValue(entry.Value.Name, out registrations)) {
                        List<Schema.SchemaEnumItem> items = null;

                        // Any exception from reading the member is swallowed, so that type just
                        // skips the enum check.
                        try {
                            if (entry.Value[StringTable.Get(146446)] != null) {
                                items = entry.Value[StringTable.Get(146446)].DataType.Items;
                            }
                        } catch {
                        }

                        if (items != null) {
                            string problem = CheckItems(entry.Value.Name, items, registrations);

                            if (problem != null) {
                                incompleteTypes.Add(problem);
                            }
                        }
                    } else {
                        if (!entry.Value.IsObsolete) {
                            string typeName = entry.Value.Name;

                            if (ignoredNames.FirstOrDefault(n => n.Equals(typeName, StringComparison.InvariantCultureIgnoreCase)) == null) {
                                if (entry.Value.IsOptional) {
                                    optionalTypes.Add(entry.Value.Name);
                                } else {
                                    missingTypes.Add(entry.Value.Name);
                                }
                            }
                        }
                    }

                    // Secondary registrations are matched against a different member's enum items
                    // in the same way.
                    List<TypeRegistration> secondaryRegistrations;

                    if (SecondaryTypes.TryGetValue(entry.Value.Name, out secondaryRegistrations)) {
                        List<Schema.SchemaEnumItem> secondaryItems = null;

                        try {
                            if (entry.Value[StringTable.Get(108371)] != null) {
                                secondaryItems = entry.Value[StringTable.Get(108371)].DataType.Items;
                            }
                        } catch {
                        }

                        if (secondaryItems != null) {
                            CheckItems(entry.Value.Name, secondaryItems, secondaryRegistrations);
                        }
                    }
                }
            } finally {
                // Runs in finally so whatever was collected is logged even if walking the schema
                // throws, before the exception propagates.
                var messages = new List<string>();

                if (missingTypes.Count > 0) {
                    messages.Add(string.Format(StringTable.Get(263755), missingTypes.Count, string.Join(StringTable.Get(83977), missingTypes)));
                }

                if (incompleteTypes.Count > 0) {
                    messages.Add(string.Format(StringTable.Get(263804), incompleteTypes.Count, string.Join(StringTable.Get(83977), incompleteTypes)));
                }

                if (optionalTypes.Count > 0) {
                    messages.Add(string.Format(StringTable.Get(263857), optionalTypes.Count, string.Join(StringTable.Get(83977), optionalTypes)));
                }

                // All findings go out as a single error entry; with none, an info entry is written
                // instead.
                if (messages.Count > 0) {
                    Log.Error(StringTable.Get(263916), string.Join(StringTable.Get(263957), messages));
                } else {
                    Log.Info(StringTable.Get(94308), StringTable.Get(263962));
                }
            }
        }

        /// <summary>
        /// Predicate for Find's fallback so null padding slots are skipped.
        /// </summary>
        private static bool IsRegistered(TypeRegistration registration) {
            return registration != null;
        }
    }
}
