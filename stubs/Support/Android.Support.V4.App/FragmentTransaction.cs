// Stand-in for the support library's Android.Support.V4.App.FragmentTransaction: a list of operations on the fragments
// of one FragmentManager (add, replace, remove, show, hide, attach, detach), run together on Commit. One added to the
// back stack is undone, operation by operation in reverse, when the back stack is popped.
using System.Collections.Generic;

namespace Android.Support.V4.App
{
	public partial class FragmentTransaction : Java.Lang.Object
	{
		enum Command
		{
			Add,
			Replace,
			Remove,
			Hide,
			Show,
			Detach,
			Attach,
		}

		sealed class Op
		{
			public Command Command;
			public Fragment Fragment;
			public List<Fragment> Removed;
		}

		readonly FragmentManager manager;
		readonly List<Op> ops = new List<Op>();
		bool committed;

		internal FragmentTransaction(FragmentManager manager)
		{
			this.manager = manager;
		}

		internal bool AddedToBackStack { get; private set; }

		public string Name { get; private set; }

		public bool IsEmpty
		{
			get { return ops.Count == 0; }
		}

		public FragmentTransaction Add(Fragment fragment, string tag)
		{
			return DoAdd(0, fragment, tag, Command.Add);
		}

		public FragmentTransaction Add(int containerViewId, Fragment fragment)
		{
			return DoAdd(containerViewId, fragment, null, Command.Add);
		}

		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
		{
			return DoAdd(containerViewId, fragment, tag, Command.Add);
		}

		public FragmentTransaction Replace(int containerViewId, Fragment fragment)
		{
			return DoAdd(containerViewId, fragment, null, Command.Replace);
		}

		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
		{
			return DoAdd(containerViewId, fragment, tag, Command.Replace);
		}

		public FragmentTransaction Remove(Fragment fragment)
		{
			return AddOp(Command.Remove, fragment);
		}

		public FragmentTransaction Hide(Fragment fragment)
		{
			return AddOp(Command.Hide, fragment);
		}

		public FragmentTransaction Show(Fragment fragment)
		{
			return AddOp(Command.Show, fragment);
		}

		public FragmentTransaction Detach(Fragment fragment)
		{
			return AddOp(Command.Detach, fragment);
		}

		public FragmentTransaction Attach(Fragment fragment)
		{
			return AddOp(Command.Attach, fragment);
		}

		// The animations (resource ids, 0: none) for fragments that come in and go out; the stand-in shows
		// the change at once.
		public int EnterAnimation { get; private set; }
		public int ExitAnimation { get; private set; }

		public FragmentTransaction SetCustomAnimations(int enter, int exit)
		{
			EnterAnimation = enter;
			ExitAnimation = exit;
			return this;
		}

		public FragmentTransaction AddToBackStack(string name)
		{
			AddedToBackStack = true;
			Name = name;
			return this;
		}

		// Runs the transaction; returns its place on the back stack, or -1 when it is not added to it.
		public int Commit()
		{
			return CommitInternal(false);
		}

		public int CommitAllowingStateLoss()
		{
			return CommitInternal(true);
		}

		int CommitInternal(bool allowStateLoss)
		{
			if (committed)
				throw new Java.Lang.IllegalStateException("commit already called");
			committed = true;
			return manager.Enqueue(this, allowStateLoss);
		}

		FragmentTransaction DoAdd(int containerViewId, Fragment fragment, string tag, Command command)
		{
			if (fragment == null)
				throw new System.ArgumentNullException(nameof(fragment));
			if (tag != null)
			{
				if (fragment.Tag != null && fragment.Tag != tag)
					throw new Java.Lang.IllegalStateException("Can't change tag of fragment " + fragment + ": was " + fragment.Tag + " now " + tag);
				fragment.Tag = tag;
			}
			if (containerViewId != 0)
			{
				if (fragment.ContainerId != 0 && fragment.ContainerId != containerViewId)
					throw new Java.Lang.IllegalStateException("Can't change container ID of fragment " + fragment + ": was " + fragment.ContainerId + " now " + containerViewId);
				fragment.ContainerId = containerViewId;
				fragment.Id = containerViewId;
			}
			return AddOp(command, fragment);
		}

		FragmentTransaction AddOp(Command command, Fragment fragment)
		{
			ops.Add(new Op { Command = command, Fragment = fragment });
			return this;
		}

		internal void Run()
		{
			foreach (Op op in ops)
			{
				Fragment fragment = op.Fragment;
				switch (op.Command)
				{
					case Command.Add:
						manager.AddFragment(fragment);
						break;
					case Command.Replace:
						op.Removed = new List<Fragment>();
						foreach (Fragment old in manager.AddedIn(fragment.ContainerId))
						{
							if (old == fragment)
								continue;
							op.Removed.Add(old);
							manager.RemoveFragment(old, AddedToBackStack);
						}
						manager.AddFragment(fragment);
						break;
					case Command.Remove:
						manager.RemoveFragment(fragment, AddedToBackStack);
						break;
					case Command.Hide:
						manager.HideFragment(fragment, true);
						break;
					case Command.Show:
						manager.HideFragment(fragment, false);
						break;
					case Command.Detach:
						manager.DetachFragment(fragment);
						break;
					case Command.Attach:
						manager.AttachFragment(fragment);
						break;
				}
			}
		}

		internal void Reverse()
		{
			for (int i = ops.Count - 1; i >= 0; i--)
			{
				Op op = ops[i];
				Fragment fragment = op.Fragment;
				switch (op.Command)
				{
					case Command.Add:
						manager.RemoveFragment(fragment, false);
						break;
					case Command.Replace:
						manager.RemoveFragment(fragment, false);
						if (op.Removed != null)
							foreach (Fragment old in op.Removed)
								manager.AddFragment(old);
						break;
					case Command.Remove:
						manager.AddFragment(fragment);
						break;
					case Command.Hide:
						manager.HideFragment(fragment, false);
						break;
					case Command.Show:
						manager.HideFragment(fragment, true);
						break;
					case Command.Detach:
						manager.AttachFragment(fragment);
						break;
					case Command.Attach:
						manager.DetachFragment(fragment);
						break;
				}
			}
		}
	}
}
