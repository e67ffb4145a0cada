/*
 * Shows a dialog for browsing the device's folders, picking one and creating new ones.
 * DirectorySelectionDialog keeps the CurrentDirectory it is showing and fills a
 * DirectoriesViewAdapter with that folder's subfolders; each row is drawn through a
 * FileItemViewHolder. Tapping a row goes into that folder, and tapping the path text goes up one
 * level. The neutral button opens a NewDirectoryCreationDialog, which creates the folder under the
 * current path and raises NewDirCreated so the list is refilled. Confirming raises
 * DirectorySelected with the full path.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.IO;
using Path = System.IO.Path;
using File = System.IO.File;
using R = Android.Resource;
using System.Collections.Generic;
using System.Linq;
using SpeedcamApp.AndroidComponents.Settings;

namespace SpeedcamApp.AndroidComponents.Settings
{
   #region Public Types

   /// <summary>
   /// Holds a row's text and icon views so GetView can reuse them instead of looking them up again;
   /// it derives from Java.Lang.Object so it can be stored as a view tag.
   /// </summary>
   public class FileItemViewHolder : Java.Lang.Object
   {
      private ImageView _imageView;
      private TextView _textView;

      public FileItemViewHolder( TextView textView, ImageView imageView )
      {
         TextView = textView;
         ImageView = imageView;
      }

      public ImageView ImageView
      {
         get { return _imageView; }
         private set { _imageView = value; }
      }

      public TextView TextView
      {
         get { return _textView; }
         private set { _textView = value; }
      }

      /// <summary>
      /// Shows the given name and sets the icon from a drawable resource id.
      /// </summary>
      public void Update( string fileName, int fileIconId )
      {
         TextView.Text = fileName;
         ImageView.SetImageResource( fileIconId );
      }
   }
   #endregion
}


namespace SpeedcamApp.AndroidComponents
{
   #region Internal Stuff

   /// <summary>
   /// Adapter for viewing directory listings.
   /// </summary>
   internal class DirectoriesViewAdapter : ArrayAdapter<DirectoryInfo>
   {
      /// <summary>
      /// Used to get a LayoutInflater when new rows are inflated.
      /// </summary>
      private readonly Context _context;

      /// <summary>
      /// Initializes a new instance of the
      /// <see cref="DirectoriesViewAdapter"/> class.
      /// </summary>
      public DirectoriesViewAdapter( Context context, IList<DirectoryInfo> _ )
         : base( context, R.Id.Text1 )
      {
         _context = context;
      }

      /// <summary>
      /// Return a view that shows a directory.
      /// </summary>
      public override View GetView( int position, View convertView, ViewGroup parent )
      {
         // When Android passes a recycled row, the holder stored in its tag is reused, so
         // FindViewById runs only when a row is first inflated.
         var directory = GetItem( position );

         if (convertView == null)
         {
            convertView = LayoutInflater.From( _context ).Inflate( R.Layout.ActivityListItem, parent, false );
            var viewHolder = new FileItemViewHolder( convertView.FindViewById<TextView>( R.Id.Text1 ),
                                                     convertView.FindViewById<ImageView>( R.Id.Icon ) );
            // The holder is stored under a resource-id key, so the view's plain tag slot stays
            // free.
            convertView.SetTag( Resource.Id.fileItemViewHolderTag, viewHolder );
         }
         var holder = (FileItemViewHolder)convertView.GetTag( Resource.Id.fileItemViewHolderTag );

         holder.Update( directory.Name, Resource.Drawable.folder );

         return convertView;
      }

      /// <summary>
      /// Fill the adapter with directories at the given path.
      /// </summary>
      internal bool Fill( DirectoryInfo p )
      {
         // Returns false without touching the current items, so callers can keep their old
         // directory when the target is missing, unreadable or null.
         if (p == null || !p.Exists)
            return false;

         var entries = new List<DirectoryInfo>();

         try
         {
            // Keeps only folders with none of the Hidden, System or ReadOnly attributes set.
            // Enumeration errors, such as a folder without read permission, fall to the catch.
            entries.AddRange( p.GetDirectories().Where( d => ( d.Attributes & ( FileAttributes.Hidden | FileAttributes.System | FileAttributes.ReadOnly ) ) == 0 ) );

         }
         catch
         {
            return false;
         }

         // Clearing happens only after the listing succeeded, so a failed Fill leaves the old list
         // on screen.
         Clear();

         // An empty folder results in an empty list, and observers are told the data is invalid
         // rather than just changed.
         if (entries.Any())
         {
            AddAll( entries.ToArray() );
            NotifyDataSetChanged();
         }
         else
            NotifyDataSetInvalidated();

         return true;
      }
   }

   #endregion

   #region Dir Selection
   internal class DirectorySelectionDialog : DialogFragment
   {
      #region fields
      private DirectoriesViewAdapter _adapter;
      /// <summary>
      /// The folder being shown. Navigation changes it only after Fill succeeds, so it always
      /// matches the listed contents.
      /// </summary>
      public DirectoryInfo CurrentDirectory;
      #endregion

      public static readonly string DefaultDirectory = "/";

      #region CTor
      public DirectorySelectionDialog( string startDir )
      {
         // A blank, missing or non-existent start path falls back to the filesystem root.
         if (!string.IsNullOrWhiteSpace( startDir ))
         {
            CurrentDirectory = new DirectoryInfo( startDir );
         }
         if (CurrentDirectory == null || !CurrentDirectory.Exists)
         {
            CurrentDirectory = new DirectoryInfo( DefaultDirectory );
         }
      }
      #endregion

      public event DirectorySelected DirectorySelected;

      #region Overrides

      public override Dialog OnCreateDialog( Bundle savedState )
      {
         //Inflate View
         var inflater = (LayoutInflater)Activity.GetSystemService( Context.LayoutInflaterService );
         // The list is created empty here and is first filled in OnResume, which runs after the
         // dialog is created.
         var view = inflater.Inflate( Resource.Layout.DirectorySelectionListLayout, null );

         using (var listView = view.FindViewById<ListView>( Resource.Id.listView1 ))
         {
            var rect = new Rect();
            Activity.WindowManager.DefaultDisplay.GetRectSize( rect );
            var layoutParams = listView.LayoutParameters;
            // The list height is a third of the shorter screen side. For example, a 1080×1920
            // display gives 360 pixels, in either orientation.
            layoutParams.Height = Math.Min( rect.Height(), rect.Width() ) / 3;
            _adapter = new DirectoriesViewAdapter( Activity, new DirectoryInfo[0] );
            listView.Adapter = _adapter;
            listView.ItemClick += OnDirectoryClicked;
         }

         using (var pathView = view.FindViewById<TextView>( Resource.Id.editText ))
         {
            // The path text doubles as an "up" control.
            pathView.Click += OnParentDirectoryClicked;
            pathView.Text = CurrentDirectory.FullName;
         }

         //Build Dialog
         var builder = new AlertDialog.Builder( Activity )
             .SetTitle( Resource.String.blackbox_settings_dialog_title )
             .SetNegativeButton( Resource.String.cancel, ( sender, e ) =>
             {
             } )
             .SetNeutralButton( Resource.String.newFolder, ( EventHandler<DialogClickEventArgs> )null )
             .SetPositiveButton( Resource.String.select, OnDirectoryConfirmed )
             .SetView( view );

         // Buttons exist only after Show, which is why the dialog is shown here before the neutral
         // button is looked up.
         var dialog = builder.Show();
         using (Button btnNewFolder = dialog.GetButton( (int)DialogButtonType.Neutral ))
         {
            // Because a click handler is attached directly to the neutral button, pressing it does
            // not dismiss this dialog, so the list stays open while the new-folder dialog runs.
            btnNewFolder.Click += OnNewFolderClicked;
         }

         return dialog;
      }

      /// <summary>
      /// Refreshes both the list and the path text from CurrentDirectory each time the fragment
      /// resumes.
      /// </summary>
      public override void OnResume()
      {
         if (_adapter != null)
         {
            _adapter.Fill( CurrentDirectory );
         }
         using (var pathView = Dialog.FindViewById<TextView>( Resource.Id.editText ))
         {
            pathView.Text = CurrentDirectory.FullName;
         }
         base.OnResume();
      }
      #endregion

      #region Private Methods
      /// <summary>
      /// The new folder is created inside the folder being shown right now.
      /// </summary>
      private void OnNewFolderClicked( object sender, EventArgs e )
      {
         var dialogNewDir = new NewDirectoryCreationDialog( CurrentDirectory.FullName );
         dialogNewDir.NewDirCreated += OnNewDirCreated;
         dialogNewDir.Show( FragmentManager, "NewDirectoryDialogFragment" );
      }

      private void OnParentDirectoryClicked( object sender, EventArgs e )
      {
         if (CurrentDirectory != null && CurrentDirectory.Exists && CurrentDirectory.Parent != null)
         {
            // The dialog will not navigate up into the root itself. For example, from
            // /storage/emulated (parent /storage, root /) it moves up. From /storage, whose parent
            // equals the root /, nothing happens.
            if (!CurrentDirectory.Root.FullName.Equals( CurrentDirectory.Parent.FullName ) && _adapter != null)
            {
               if (_adapter.Fill( CurrentDirectory.Parent ))
               {
                  CurrentDirectory = CurrentDirectory.Parent;
               }
               // The path text is rewritten even when Fill failed, in which case it still shows
               // the unchanged CurrentDirectory.
               using (var pathView = Dialog.FindViewById<TextView>( Resource.Id.editText ))
               {
                  pathView.Text = CurrentDirectory.FullName;
               }
            }
         }
      }

      private void OnDirectoryClicked( object sender, AdapterView.ItemClickEventArgs e )
      {
         var directory = _adapter.GetItem( e.Position );
         // When the tapped folder cannot be listed, the old listing and CurrentDirectory stay as
         // they are.
         if (_adapter != null && _adapter.Fill( directory ))
         {
            CurrentDirectory = directory;
         }
         using (var pathView = Dialog.FindViewById<TextView>( Resource.Id.editText ))
         {
            pathView.Text = CurrentDirectory.FullName;
         }
      }

      /// <summary>
      /// Raised from the positive button, which closes the dialog through AlertDialog's normal
      /// behaviour.
      /// </summary>
      private void OnDirectoryConfirmed( object sender, DialogClickEventArgs e )
      {
         if (DirectorySelected != null && CurrentDirectory != null)
         {
            DirectorySelected.Invoke( CurrentDirectory.FullName );
         }
      }

      /// <summary>
      /// The created folder is not added directly. Instead, CurrentDirectory is listed again, so
      /// the new folder appears only if it passes Fill's attribute filter.
      /// </summary>
      private void OnNewDirCreated( DirectoryInfo directory )
      {
         if (_adapter != null)
         {
            _adapter.Fill( CurrentDirectory );
         }
      }
      #endregion
   }
   #endregion

   #region New Dir Creation
   internal class NewDirectoryCreationDialog : DialogFragment
   {
      #region fields
      private readonly string _defaultDir;
      /// <summary>
      /// Mirrors the text field through TextChanged, so the button handlers read it without
      /// touching the view.
      /// </summary>
      private string _dir = string.Empty;
      #endregion

      #region CTor
      public NewDirectoryCreationDialog( string defaultDir )
      {
         _defaultDir = defaultDir;
      }
      #endregion

      #region Overrides

      public override Dialog OnCreateDialog( Bundle savedInstanceState )
      {
         //Inflate View
         var inflater = (LayoutInflater)Activity.GetSystemService( Context.LayoutInflaterService );
         var view = inflater.Inflate( Resource.Layout.NewDirectoryInputLayout, null );

         using (var textView = view.FindViewById<EditText>( Resource.Id.newDirectoryEditText ))
         {
            // Hides the soft keyboard when the text field loses focus. Both buttons hide it as
            // well before the dialog closes.
            textView.FocusChange += ( object sender, View.FocusChangeEventArgs e ) =>
            {
               if (!e.HasFocus)
               {
                  var inputManager = (InputMethodManager)Activity.GetSystemService( Context.InputMethodService );
                  bool holder;
                  using (var vw = view.FindViewById<EditText>( Resource.Id.newDirectoryEditText ))
                  {
                     holder = inputManager.HideSoftInputFromWindow( vw.WindowToken, HideSoftInputFlags.None );
                  }
               }
            };
            textView.TextChanged += ( object sender, Android.Text.TextChangedEventArgs e ) =>
            {
               _dir = e.Text.ToString();
            };
         }

         //Build Dialog
         var builder = new AlertDialog.Builder( Activity )
             .SetTitle( Resource.String.settings_new_folder )
             .SetNegativeButton( Resource.String.cancel, ( sender, e ) =>
             {
                var inputManager = (InputMethodManager)Activity.GetSystemService( Context.InputMethodService );
                bool holder;
                using (var vw = view.FindViewById<EditText>( Resource.Id.newDirectoryEditText ))
                {
                   holder = inputManager.HideSoftInputFromWindow( vw.WindowToken, HideSoftInputFlags.None );
                }
             } )
             .SetPositiveButton( Resource.String.create, ( sender, e ) =>
             {
                var inputManager = (InputMethodManager)Activity.GetSystemService( Context.InputMethodService );
                bool holder;
                using (var textView = view.FindViewById<EditText>( Resource.Id.newDirectoryEditText ))
                {
                   holder = inputManager.HideSoftInputFromWindow( textView.WindowToken, HideSoftInputFlags.None );
                }

               // Nothing happens for a blank name or a blank base folder.
               if (!string.IsNullOrWhiteSpace( _dir ) && !string.IsNullOrWhiteSpace( _defaultDir ))
               {
                  //try create dir
                  try
                  {
                     // Path.Combine returns the second part as-is when it is an absolute path, so
                     // typing "/x" creates /x rather than a subfolder.
                     var dirNameCombined = Path.Combine( _defaultDir, _dir );
                     // CreateDirectory also succeeds when the folder already exists, so an
                     // existing name still raises NewDirCreated.
                     var directoryInfo = Directory.CreateDirectory( dirNameCombined );
                     if (directoryInfo.Exists)
                     {
                        this.NewDirCreated?.Invoke( directoryInfo );
                     }
                     else
                     {
                        // Errors are shown in a separate alert, because this dialog has already
                        // been dismissed by its positive button.
                        new Android.App.AlertDialog.Builder( Activity )
                                  .SetTitle( Resource.String.common_error )
                                  .SetMessage( Resource.String.error_invalid_folder )
                                  .SetPositiveButton( Resource.String.ok, ( EventHandler<DialogClickEventArgs> )null ).Show();
                     }
                  }
                  catch (Exception ex)
                  {
                     new Android.App.AlertDialog.Builder( Activity )
                         .SetTitle( Resource.String.common_error )
                         .SetMessage( ex.Message )
                         .SetPositiveButton( Resource.String.ok, ( EventHandler<DialogClickEventArgs> )null ).Show();
                  }
               }
            } )
            .SetView( view );

         var alertDialog = builder.Create();
         // Asks for the soft keyboard to be shown as soon as the dialog opens.
         alertDialog.Window.SetSoftInputMode( SoftInput.StateVisible );

         return alertDialog;
      }
      #endregion

      public event OnNewDirectoryCreatedHandler NewDirCreated;
   }
   #endregion

}
