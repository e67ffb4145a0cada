// Stand-in for Mono.Android: Android.App fragments and dialogs (Fragment, DialogFragment,
// FragmentManager, FragmentTransaction, Dialog, AlertDialog, TimePickerDialog). A committed
// transaction runs at once: an added fragment goes through OnCreate, OnCreateView, OnViewCreated,
// OnStart and OnResume, and its view joins the container view when the activity has one; a
// removed fragment goes through OnPause, OnStop and OnDestroy. Dialogs keep their content view and
// buttons and show nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Fragment : Java.Lang.Object
	{
		private FragmentManager childFragmentManager;

		public Activity Activity { get; internal set; }

		public virtual View View { get; internal set; }
		public Bundle Arguments { get; set; }
		public FragmentManager FragmentManager { get; internal set; }
		public string Tag { get; internal set; }
		public int Id { get; internal set; }
		public bool IsAdded { get; internal set; }
		public bool IsRemoving { get; internal set; }
		public bool RetainInstance { get; set; }

		public FragmentManager ChildFragmentManager
		{
			get { return childFragmentManager ?? (childFragmentManager = new FragmentManager(Activity, this)); }
		}

		public Resources Resources
		{
			// Falls back to the application's or the system resources when not attached; the
			// Android fragment throws IllegalStateException then.
			get { return (Activity ?? Application.Context)?.Resources ?? Resources.System; }
		}

		public string GetString(int resId)
		{
			return Resources.GetString(resId);
		}

		public string GetText(int resId)
		{
			return Resources.GetText(resId);
		}

		public void SetHasOptionsMenu(bool hasMenu)
		{
		}

		public void StartActivity(Intent intent)
		{
			Activity.StartActivity(intent);
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			Activity.StartActivityForResult(intent, requestCode);
		}

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}

		public virtual void OnViewCreated(View view, Bundle savedInstanceState)
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnPause()
		{
		}

		public virtual void OnStop()
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
		}

		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}

		public virtual void OnPrepareOptionsMenu(IMenu menu)
		{
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			return false;
		}

		/// <summary>Runs the lifecycle of a fragment that joins the activity.</summary>
		internal virtual void Attach(Activity activity, FragmentManager manager, ViewGroup container)
		{
			Activity = activity;
			FragmentManager = manager;
			IsAdded = true;
			IsRemoving = false;
			OnCreate(null);
			View = OnCreateView(LayoutInflater.From(activity ?? Application.Context), container, null);
			if (View != null)
			{
				OnViewCreated(View, null);
				container?.AddView(View);
			}
			OnStart();
			OnResume();
		}

		/// <summary>Runs the lifecycle of a fragment that leaves the activity.</summary>
		internal virtual void Detach()
		{
			IsRemoving = true;
			OnPause();
			OnStop();
			(View?.Parent as ViewGroup)?.RemoveView(View);
			OnDestroy();
			IsAdded = false;
			IsRemoving = false;
		}
	}

	public enum DialogFragmentStyle
	{
		NoTitle = 1
	}

	/// <summary>Show adds it to the fragment manager: its dialog comes from OnCreateDialog and is shown.</summary>
	public class DialogFragment : Fragment
	{
		public Dialog Dialog { get; private set; }
		public int Theme { get; private set; }

		public void SetStyle([GeneratedEnum] DialogFragmentStyle style, int theme)
		{
			Theme = theme;
		}

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			return new Dialog(Activity, Theme);
		}

		public void Show(FragmentManager manager, string tag)
		{
			manager.BeginTransaction().Add(this, tag).Commit();
		}

		public void Dismiss()
		{
			FragmentManager?.BeginTransaction().Remove(this).Commit();
		}

		internal override void Attach(Activity activity, FragmentManager manager, ViewGroup container)
		{
			Activity = activity;
			FragmentManager = manager;
			IsAdded = true;
			IsRemoving = false;
			OnCreate(null);
			Dialog = OnCreateDialog(null);
			View = OnCreateView(LayoutInflater.From(activity ?? Application.Context), null, null);
			if (View != null)
			{
				OnViewCreated(View, null);
				Dialog.SetContentView(View);
			}
			OnStart();
			Dialog.Show();
			OnResume();
		}

		internal override void Detach()
		{
			base.Detach();
			Dialog?.Dismiss();
		}
	}

	public enum PopBackStackFlags
	{
		Inclusive = 1
	}

	/// <summary>Keeps the fragments added to it and the back stack of committed transactions.</summary>
	public class FragmentManager : Java.Lang.Object
	{
		private readonly Activity activity;
		private readonly List<Fragment> added = new List<Fragment>();
		private readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
		private int nextId;

		internal FragmentManager(Activity activity, Fragment parent)
		{
			this.activity = activity;
		}

		public int BackStackEntryCount
		{
			get { return backStack.Count; }
		}

		public FragmentTransaction BeginTransaction()
		{
			return new FragmentTransaction(this);
		}

		public Fragment FindFragmentById(int id)
		{
			return added.LastOrDefault(f => f.Id == id);
		}

		public T FindFragmentById<T>(int id) where T : Fragment
		{
			return FindFragmentById(id) as T;
		}

		public Fragment FindFragmentByTag(string tag)
		{
			return added.LastOrDefault(f => f.Tag == tag);
		}

		public IBackStackEntry GetBackStackEntryAt(int index)
		{
			return backStack[index];
		}

		/// <summary>Undoes the last transaction of the back stack; false when it is empty.</summary>
		public bool PopBackStackImmediate()
		{
			if (backStack.Count == 0)
				return false;
			Pop();
			return true;
		}

		/// <summary>Undoes the transactions above the entry of that id, and the entry too when inclusive.</summary>
		public bool PopBackStackImmediate(int id, [GeneratedEnum] PopBackStackFlags flags)
		{
			int index = backStack.FindIndex(t => t.Id == id);
			if (index < 0)
				return false;
			int keep = flags.HasFlag(PopBackStackFlags.Inclusive) ? index : index + 1;
			if (backStack.Count <= keep)
				return false;
			while (backStack.Count > keep)
				Pop();
			return true;
		}

		private void Pop()
		{
			var transaction = backStack[backStack.Count - 1];
			backStack.RemoveAt(backStack.Count - 1);
			transaction.Undo();
		}

		internal int Run(FragmentTransaction transaction)
		{
			transaction.Do();
			if (!transaction.OnBackStack)
				return -1;
			transaction.Id = nextId++;
			backStack.Add(transaction);
			return transaction.Id;
		}

		internal void Add(Fragment fragment, int containerId, string tag)
		{
			fragment.Id = containerId;
			fragment.Tag = tag;
			added.Add(fragment);
			// A container id with no view gives a null container and the view is not placed;
			// Android throws IllegalArgumentException when no view has that id.
			var container = containerId == 0 ? null : activity?.FindViewById(containerId) as ViewGroup;
			fragment.Attach(activity, this, container);
		}

		internal bool Remove(Fragment fragment)
		{
			if (!added.Remove(fragment))
				return false;
			fragment.Detach();
			return true;
		}

		internal List<Fragment> InContainer(int containerId)
		{
			return added.Where(f => f.Id == containerId).ToList();
		}

		public interface IBackStackEntry : IJavaObject
		{
			int Id { get; }
			string Name { get; }
		}
	}

	/// <summary>Its operations run on Commit, and are undone in reverse when it is popped from the back stack.</summary>
	public class FragmentTransaction : Java.Lang.Object, FragmentManager.IBackStackEntry
	{
		private enum Op { Add, Remove, RemoveAll, Hide, Show }

		private readonly FragmentManager manager;
		private readonly List<(Op op, Fragment fragment, int containerId, string tag)> ops = new List<(Op, Fragment, int, string)>();
		private readonly List<(Op op, Fragment fragment, int containerId, string tag)> done = new List<(Op, Fragment, int, string)>();

		internal FragmentTransaction(FragmentManager manager)
		{
			this.manager = manager;
			Id = -1;
		}

		public int Id { get; internal set; }
		public string Name { get; private set; }
		internal bool OnBackStack { get; private set; }

		public FragmentTransaction Add(Fragment fragment, string tag)
		{
			return Add(0, fragment, tag);
		}

		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
		{
			ops.Add((Op.Add, fragment, containerViewId, tag));
			return this;
		}

		public FragmentTransaction Replace(int containerViewId, Fragment fragment)
		{
			return Replace(containerViewId, fragment, null);
		}

		/// <summary>Removes the fragments in the container, then adds this one.</summary>
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
		{
			ops.Add((Op.RemoveAll, null, containerViewId, null));
			ops.Add((Op.Add, fragment, containerViewId, tag));
			return this;
		}

		public FragmentTransaction Remove(Fragment fragment)
		{
			ops.Add((Op.Remove, fragment, 0, null));
			return this;
		}

		/// <summary>Hides the fragment's view (Gone).</summary>
		public FragmentTransaction Hide(Fragment fragment)
		{
			ops.Add((Op.Hide, fragment, 0, null));
			return this;
		}

		/// <summary>Shows the fragment's view again (Visible).</summary>
		public FragmentTransaction Show(Fragment fragment)
		{
			ops.Add((Op.Show, fragment, 0, null));
			return this;
		}

		public FragmentTransaction AddToBackStack(string name)
		{
			OnBackStack = true;
			Name = name;
			return this;
		}

		/// <summary>Runs the operations now; the back stack id, or -1 when not added to the back stack.</summary>
		public int Commit()
		{
			// A transaction may be committed again here and runs its operations once more; Android
			// throws IllegalStateException on a second commit.
			return manager.Run(this);
		}

		internal void Do()
		{
			foreach (var op in ops)
			{
				switch (op.op)
				{
					case Op.Add:
						manager.Add(op.fragment, op.containerId, op.tag);
						done.Add(op);
						break;
					case Op.Remove:
					case Op.RemoveAll:
						var removed = op.op == Op.Remove ? new List<Fragment> { op.fragment } : manager.InContainer(op.containerId);
						foreach (var fragment in removed)
						{
							if (manager.Remove(fragment))
								done.Add((Op.Remove, fragment, fragment.Id, fragment.Tag));
						}
						break;
					default:
						SetHidden(op.fragment, op.op == Op.Hide);
						done.Add(op);
						break;
				}
			}
		}

		internal void Undo()
		{
			for (int i = done.Count - 1; i >= 0; i--)
			{
				var op = done[i];
				switch (op.op)
				{
					case Op.Add: manager.Remove(op.fragment); break;
					case Op.Remove: manager.Add(op.fragment, op.containerId, op.tag); break;
					default: SetHidden(op.fragment, op.op != Op.Hide); break;
				}
			}
			done.Clear();
		}

		private static void SetHidden(Fragment fragment, bool hidden)
		{
			if (fragment.View != null)
				fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
		}
	}

	/// <summary>Keeps its content view and whether it shows; nothing is drawn.</summary>
	public class Dialog : Java.Lang.Object
	{
		public Dialog(Context context) : this(context, 0)
		{
		}

		public Dialog(Context context, int themeResId)
		{
			Context = context;
			Window = new Window(context);
		}

		public Context Context { get; }
		public Window Window { get; }
		internal bool IsShowing { get; private set; }

		public event EventHandler DismissEvent;

		public void SetTitle(string title)
		{
		}

		public void SetContentView(View view)
		{
			Window.SetContentView(view);
		}

		public View FindViewById(int id)
		{
			return Window.DecorView.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return FindViewById(id) as T;
		}

		public void Show()
		{
			IsShowing = true;
		}

		public void Dismiss()
		{
			// DismissEvent is raised even when the dialog is not showing; Android's Dialog does
			// nothing when dismissed while not showing.
			IsShowing = false;
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>Keeps its view and buttons; a button is clicked through its Button view.</summary>
	public class AlertDialog : Dialog
	{
		public const int ThemeHoloDark = 2;

		private readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button>();

		protected AlertDialog(Context context) : base(context)
		{
		}

		protected AlertDialog(Context context, int themeResId) : base(context, themeResId)
		{
		}

		public void SetMessage(string message)
		{
		}

		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var type = (DialogButtonType)whichButton;
			var button = new Button(Context) { Text = text };
			button.Click += (sender, e) =>
			{
				handler?.Invoke(this, new DialogClickEventArgs());
				Dismiss();
			};
			buttons[type] = button;
		}

		/// <summary>The positive button.</summary>
		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
		{
			SetButton((int)DialogButtonType.Positive, text, handler);
		}

		/// <summary>Null until the dialog shows.</summary>
		public Button GetButton(int whichButton)
		{
			return IsShowing && buttons.TryGetValue((DialogButtonType)whichButton, out var button) ? button : null;
		}

		public class Builder : Java.Lang.Object
		{
			private readonly Context context;
			private readonly int theme;
			private readonly List<(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)> buttons = new List<(DialogButtonType, string, EventHandler<DialogClickEventArgs>)>();
			private View view;

			public Builder(Context context) : this(context, 0)
			{
			}

			public Builder(Context context, int theme)
			{
				this.context = context;
				this.theme = theme;
			}

			public Builder SetTitle(string title) { return this; }
			public Builder SetTitle(int titleId) { return this; }
			public Builder SetMessage(string message) { return this; }
			public Builder SetMessage(int messageId) { return this; }
			public Builder SetIcon(int iconId) { return this; }
			public Builder SetView(View view) { this.view = view; return this; }
			public Builder SetCancelable(bool cancelable) { return this; }

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Positive, text, handler); }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Positive, context.Resources.GetString(textId), handler); }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Negative, text, handler); }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Negative, context.Resources.GetString(textId), handler); }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Neutral, text, handler); }
			public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Neutral, context.Resources.GetString(textId), handler); }

			private Builder Button(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
			{
				buttons.Add((type, text, handler));
				return this;
			}

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context, theme);
				if (view != null)
					dialog.SetContentView(view);
				foreach (var button in buttons)
					dialog.SetButton((int)button.type, button.text, button.handler);
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}

	/// <summary>Keeps the time it was given; its Set button reports it.</summary>
	public class TimePickerDialog : AlertDialog
	{
		public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
		{
			// The Set button has no text, and is24HourView is ignored here.
			SetButton((int)DialogButtonType.Positive, null, (sender, e) => callBack?.Invoke(this, new TimeSetEventArgs(hourOfDay, minute)));
		}

		public class TimeSetEventArgs : EventArgs
		{
			public TimeSetEventArgs(int hourOfDay, int minute)
			{
				HourOfDay = hourOfDay;
				Minute = minute;
			}

			public int HourOfDay { get; }
			public int Minute { get; }
		}
	}
}
