using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
  internal sealed class RRY
  {
    private static int nextActionId;
    private JEA item;
    private Dictionary<string, AN> actions;

    internal RRY(JEA item)
    {
      actions = new Dictionary<string, AN>();
      this.V(item);
    }

    /// <summary>
    /// With no application info, a fresh empty map is returned each time, so nothing added to it is
    /// kept.
    /// </summary>
    private static Dictionary<string, AN> SharedActions
    {
      get
      {
        Pelvedor.ApplicationInfo applicationInfo = KMY.MitaDex.V;

        if (applicationInfo == null)
        {
          return new Dictionary<string, AN>();
        }

        Dictionary<string, AN> sharedActions = applicationInfo.Actions;

        // The default shared actions are created once and stored on the application info, so later
        // calls share the same map.
        if (sharedActions == null)
        {
          sharedActions = new Dictionary<string, AN>()
              {
                {
                    ZQH.V(456124),
                    new AN()
                    {
                      Name = ZQH.V(456124),
                      Action = FindMetaItem,
                      V = Pelvedor.ActionIcon.Info,
                      DisplayName = XRY.V[ZQH.V(292146)],
                      Priority =
                          Pelvedor.ActionPriority.Normal,
                    }
                }
              };

          applicationInfo.Actions = sharedActions;
        }

        return sharedActions;
      }
    }

    /// <summary>
    /// Lists the shared actions themselves, not the per-item copies.
    /// </summary>
    public static IEnumerable<AN> SharedActionList
    {
      get
      {
        return SharedActions.Values;
      }
    }

    public IEnumerable<AN> Y
    {
      get
      {
        return actions.Values;
      }
    }

    /// <summary>
    /// Returns the action with the given name, copying a shared one on first use.
    /// </summary>
    public AN V(string name)
    {
      AN result;
      if (actions.TryGetValue(name, out result))
      {
        return result;
      }

      // Shared actions are copied into this item's map on first use, so changes to the returned
      // action do not reach the shared one.
      if (SharedActions.TryGetValue(name, out result))
      {
        result = new AN(result);
        actions.Add(name, result);

        return result;
      }

      return null;
    }

    internal AN this[string name]
    {
      get
      {
        return this.V(name);
      }
    }

    /// <summary>
    /// Binds the item the actions belong to.
    /// </summary>
    /// <param name="item">The item.</param>
    internal void V(JEA item)
    {
      this.item = item;
    }

    /// <summary>
    /// Adds an action under a generated name.
    /// </summary>
    /// <param name="title">Title displayed in user options</param>
    /// <param name="action">Action taken when it happens</param>
    /// <param name="icon">Icon associated</param>
    /// <param name="priority">Priority of the action</param>
    /// <returns>Constructed action</returns>
    internal AN V(
        string title,
        System.Action action,
        Pelvedor.ActionIcon icon = Pelvedor.ActionIcon.None,
        Pelvedor.ActionPriority priority = Pelvedor.ActionPriority.Normal)
    {
      // The counter is static and shared by all instances without locking; each generated name is
      // its number as text.
      int actionId = nextActionId++;

      return this.V(
          actionId.ToString(),
          icon,
          action,
          title,
          priority);
    }

    /// <summary>
    /// Adds or replaces the action with the given name.
    /// </summary>
    /// <param name="name">Name of the action</param>
    /// <param name="icon">Icon associated</param>
    /// <param name="action">Action taken when it happens</param>
    /// <param name="title">Title displayed in user options</param>
    /// <param name="priority">Priority of the action</param>
    /// <returns>Constructed action</returns>
    internal AN V(
        string name,
        Pelvedor.ActionIcon icon,
        System.Action action,
        string title = null,
        Pelvedor.ActionPriority priority = Pelvedor.ActionPriority.Normal)
    {
      AN result;

      // An existing action with the same name is replaced without notice.
      actions[name] = result = new AN
      {
        DisplayName = title ?? XRY.V[name],
        Name = name,
        V = icon,
        Action = action,
        Priority = priority
      };

      return result;
    }

    internal void jwm(
        string name)
    {
      actions.Remove(name);
    }

    /// <summary>
    /// The matching item is found but not used further.
    /// </summary>
    private static void FindMetaItem()
    {
      JEA metaItem =
          KMY.MitaDex.V.Items.FirstOrDefault(
            (JEA candidate) =>
                candidate.Widget == ZQH.V(84741));
    }
  }
}
