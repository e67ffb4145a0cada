/*
 * A switch preference that raises OnSwitchClicked, passing itself, when the user taps the switch
 * widget inside its row. Each time the row is bound, it searches the bound view tree depth-first
 * for the first CompoundButton and hooks that widget's Click event. The constructors only forward
 * to the base class.
 */
using Android.Content;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace SpeedcamApp.AndroidComponents.Settings
{
    public class AppSwitchPreference : SwitchPreference
    {
        /// <summary>
        /// The Xamarin runtime uses this constructor to wrap an existing Java object.
        /// </summary>
        protected AppSwitchPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        public AppSwitchPreference(Context context) : base(context)
        {
        }

        public AppSwitchPreference(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppSwitchPreference(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public AppSwitchPreference(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// Raised only by clicks on the switch widget itself, and only after a bind has found that
        /// widget.
        /// </summary>
        public event OnSwitchClickedHandler OnSwitchClicked;
        protected override void OnBindView(View view)
        {
            // Only a ViewGroup can hold the switch widget. For any other view, no handler is
            // attached and the base binding still runs.
            if (view is ViewGroup viewGroup)
            {
                var switchWidget = this.GetSwitchWidget(viewGroup);
                if (switchWidget != null)
                {
                    // OnBindView can run again for a recycled view, so the handler is removed
                    // before it is added to keep a single subscription on the widget.
                    switchWidget.Click -= OnSwitchWidgetClick;
                    switchWidget.Click += OnSwitchWidgetClick;
                }
            }
            base.OnBindView(view);
        }

        /// <summary>
        /// Checks children in order and searches each nested group fully before moving to the next
        /// sibling, so the first CompoundButton in layout order wins. Returns null when the tree
        /// has none.
        /// </summary>
        private View GetSwitchWidget(ViewGroup viewGroup)
        {
            if (viewGroup == null)
            {
                return null;
            }

            for (var i = 0; i < viewGroup.ChildCount; i++)
            {
                var childView = viewGroup.GetChildAt(i);

                // Matching on CompoundButton rather than one widget class lets a Switch, a
                // CheckBox or a similar toggle be found.
                if (childView is CompoundButton)
                {
                    return childView;
                }

                if (childView is ViewGroup subViewGroup)
                {
                    var switchWidget = GetSwitchWidget(subViewGroup);
                    if (switchWidget != null)
                    {
                        return switchWidget;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Drops the widget's sender and args, so subscribers receive this preference instead.
        /// </summary>
        private void OnSwitchWidgetClick(object sender, EventArgs e)
        {
            this.OnSwitchClicked?.Invoke(this);
        }
    }
}
