using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
  internal sealed class RRY
  {
    private static int nextActionId;
    private Pelvedor.ApplicationItem item;
    private Dictionary<string, Pelvedor.AMAction> actions;

    internal RRY(Pelvedor.ApplicationItem item)
    {
      actions = new Dictionary<string, Pelvedor.AMAction>();
      this.V(item);
    }

    /// <summary>
    /// With no application info, a fresh empty map is returned each time, so nothing added to it is
    /// kept.
    /// </summary>
    private static Dictionary<string, Pelvedor.AMAction> SharedActions
    {
      get
      {
        Pelvedor.ApplicationInfo applicationInfo = Pelvedor.AppData.MitaDex?.DreamApp;

        if (applicationInfo == null)
        {
          return new Dictionary<string, Pelvedor.AMAction>();
        }

        Dictionary<string, Pelvedor.AMAction> sharedActions = applicationInfo.Actions;

        // The default shared actions are created once and stored on the application info, so later
        // calls share the same map.
        if (sharedActions == null)
        {
          sharedActions = new Dictionary<string, Pelvedor.AMAction>()
              {
                {
                    ZQH.V(456124),
                    new Pelvedor.AMAction()
                    {
                      Name = ZQH.V(456124),
                      Action = FindMetaItem,
                      ActionIcon = Pelvedor.ActionIcon.Info,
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
    public static IEnumerable<Pelvedor.AMAction> SharedActionList
    {
      get
      {
        return SharedActions.Values;
      }
    }

    public IEnumerable<Pelvedor.AMAction> Y
    {
      get
      {
        return actions.Values;
      }
    }

    /// <summary>
    /// Returns the action with the given name, copying a shared one on first use.
    /// </summary>
    public Pelvedor.AMAction V(string name)
    {
      Pelvedor.AMAction result;
      if (actions.TryGetValue(name, out result))
      {
        return result;
      }

      // Shared actions are copied into this item's map on first use, so changes to the returned
      // action do not reach the shared one.
      if (SharedActions.TryGetValue(name, out result))
      {
        result = new Pelvedor.AMAction(result);
        actions.Add(name, result);

        return result;
      }

      return null;
    }

    internal Pelvedor.AMAction this[string name]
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
    internal void V(Pelvedor.ApplicationItem item)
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
    internal Pelvedor.AMAction V(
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
    internal Pelvedor.AMAction V(
        string name,
        Pelvedor.ActionIcon icon,
        System.Action action,
        string title = null,
        Pelvedor.ActionPriority priority = Pelvedor.ActionPriority.Normal)
    {
      Pelvedor.AMAction result;

      // An existing action with the same name is replaced without notice.
      actions[name] = result = new Pelvedor.AMAction
      {
        DisplayName = title ?? XRY.V[name],
        Name = name,
        ActionIcon = icon,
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
      Pelvedor.ApplicationItem metaItem =
          Pelvedor.AppData.MitaDex.DreamApp.Items.FirstOrDefault(
            (Pelvedor.ApplicationItem candidate) =>
                candidate.Widget == ZQH.V(84741));
    }
  }
}
