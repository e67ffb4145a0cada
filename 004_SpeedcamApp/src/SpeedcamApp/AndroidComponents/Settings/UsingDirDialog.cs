/*
 * Lets the user choose where black-box files go: either the default BlackBox folder under the
 * storage root or a custom folder. A radio group switches between the two. DirVal holds the custom
 * path, taken from typing or from a DirectorySelectionDialog opened with the neutral button.
 * Settings are written only when OK passes ValidateInputAndClose, which makes sure a custom folder
 * exists and can be written to. Cancel leaves the stored settings unchanged.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidServices;
using System;
using System.IO;
using R = Android.Resource;

namespace SpeedcamApp.AndroidComponents.Settings
{
   #region UsingDir Dialog
   internal class UsingDirDialog : DialogFragment
   {
      #region CTor
      public UsingDirDialog( UserSettingsManager settings, AndroidFileStorage storage )
      {
         UserSettings = settings;
         Storage = storage;
         DirVal = string.Empty;
         _useCustomDir = false;
      }
      #endregion

      #region Private Fields
      private readonly UserSettingsManager UserSettings;
      private readonly AndroidFileStorage Storage;
      /// <summary>
      /// The custom path the user is editing. It is kept separately from the text field, because
      /// that field shows the default folder while the default option is checked.
      /// </summary>
      private string DirVal;
      private bool _useCustomDir;
      #endregion

      #region Private Methods
      private string GetDefaultBlackBoxFolder()
      {
         // Gives an empty string when there is no storage. Otherwise it appends BlackBox to the
         // root, e.g. /sdcard gives /sdcard/BlackBox.
         return Storage == null ? string.Empty : Path.Combine( Storage.RootPath, "BlackBox" );
      }
      #endregion

      #region Overrides
      public override Dialog OnCreateDialog( Bundle savedState )
      {
         if (UserSettings != null)
         {
            _useCustomDir = UserSettings.BlackBox_UseCustomFolder;
            DirVal = UserSettings.BlackBox_CustomFolder;
            // A blank saved custom folder is replaced by the default path, so switching to the
            // custom option starts from a usable path.
            if (string.IsNullOrWhiteSpace( DirVal ))
            {
               DirVal = GetDefaultBlackBoxFolder();
            }
         }

         //Inflate View
         var inflater = (LayoutInflater)Activity.GetSystemService( Context.LayoutInflaterService );
         var view = inflater.Inflate( Resource.Layout.DirectorySelectionLayout, null );

         using (var textView = view.FindViewById<EditText>( Resource.Id.editText ))
         {
            textView.InputType = Android.Text.InputTypes.TextVariationUri;
            textView.Text = _useCustomDir ? DirVal : GetDefaultBlackBoxFolder();
            // The field can be edited only while the custom option is active.
            textView.Enabled = _useCustomDir;
            textView.FocusChange += ( object s, View.FocusChangeEventArgs e ) =>
            {
               if (!e.HasFocus)
               {
                  var inputManager = (InputMethodManager)Activity.GetSystemService( Context.InputMethodService );
                  using (var vw = view.FindViewById<EditText>( Resource.Id.editText ))
                  {
                     inputManager.HideSoftInputFromWindow( vw.WindowToken, HideSoftInputFlags.None );
                  }
               }
            };

            // The handler records text only while the custom option is active. This keeps the
            // default path, written into the field when the default option is chosen, out of
            // DirVal.
            textView.TextChanged += _dirVal_TextChanged;
         }

         using (var radioGroup = view.FindViewById<RadioGroup>( Resource.Id.radioGroup1 ))
         {
            radioGroup.Check( _useCustomDir ? Resource.Id.radioButton2 : Resource.Id.radioButton1 );
            radioGroup.CheckedChange += ( object s, RadioGroup.CheckedChangeEventArgs e ) =>
            {
               using (var edit = view.FindViewById<EditText>( Resource.Id.editText ))
               {
                  switch (e.CheckedId)
                  {
                     case Resource.Id.radioButton1:
                        if (UserSettings != null)
                        {
                           // The flag is cleared before the text is set, so the TextChanged
                           // handler does not copy the default path into DirVal. When UserSettings
                           // is null, only the field's enabled state changes.
                           _useCustomDir = false;
                           edit.Text = GetDefaultBlackBoxFolder();
                        }
                        edit.Enabled = false;
                        break;
                     case Resource.Id.radioButton2:
                        if (UserSettings != null)
                        {
                           // The flag is set before the text is written. The resulting TextChanged
                           // event writes DirVal back onto itself.
                           _useCustomDir = true;
                           edit.Text = DirVal;
                        }
                        edit.Enabled = true;
                        edit.RequestFocus();
                        break;
                  }
               }

            };
         }

         var builder = new AlertDialog.Builder( Activity )
                      .SetTitle( Resource.String.blackbox_settings_dialog_title )
                      .SetView( view )
                      .SetNegativeButton( Resource.String.cancel, ( sender, e ) =>
                      {
                      } )
                      .SetNeutralButton( Resource.String.selectFolder, ( EventHandler<DialogClickEventArgs> )null )
                      .SetPositiveButton( Resource.String.ok, ( EventHandler<DialogClickEventArgs> )null );

         // Buttons exist only after Show, so the dialog is shown before they are looked up.
         var dialog = builder.Show();

         using (Button btnSelectFolder = dialog.GetButton( (int)DialogButtonType.Neutral ))
         {
            btnSelectFolder.Click += delegate
            {
               var dialogSelectFolder = new DirectorySelectionDialog( DirVal );
               dialogSelectFolder.DirectorySelected += OnSelectedDir;
               dialogSelectFolder.Show( FragmentManager, "SelectDirectoryDialogFragment" );
            };
         }

         using (Button positiveButton = dialog.GetButton( (int)DialogButtonType.Positive ))
         {
            // A direct click handler replaces AlertDialog's auto-dismiss, so the dialog stays open
            // when validation fails; ValidateInputAndClose calls Dismiss itself.
            positiveButton.Click += delegate
            {
               ValidateInputAndClose();
            };
         }

         return dialog;
      }

      /// <summary>
      /// Without settings, the dialog just closes. When the default option is chosen, only the flag
      /// is saved, and the stored custom path stays as it was. A custom path has to exist, or be
      /// creatable, and pass a write test before anything is saved.
      /// </summary>
      private void ValidateInputAndClose()
      {
         if (UserSettings == null)
         {
            Dismiss();
            return;
         }

         if (_useCustomDir) //Dir chosen
         {
            var holder = false;
            // A blank custom path leaves holder false, which leads to the invalid-folder error
            // below.
            if (!string.IsNullOrWhiteSpace( DirVal ))
            {
               try
               {
                  //!!!! - check if dir exists else create it  
                  if (!Directory.Exists( DirVal ))
                  {
                     Directory.CreateDirectory( DirVal );
                  }

                  //!!!! - check if dir exists and writable
                  var dir = new DirectoryInfo( DirVal );
                  // The folder counts as usable only if it exists and does not have the ReadOnly
                  // attribute.
                  holder = dir.Exists && (dir.Attributes & FileAttributes.ReadOnly) == 0;

                  //!!!! - extra write test
                  if (holder)
                  {
                     //The OpenWrite(String) method opens an existing file for writing or creates a new file if one does not already exist.

                     var filePath = Path.Combine( DirVal, "testfile_temp.txt" );
                     // Actually writing and deleting a temporary file catches folders that pass
                     // the attribute check but still refuse writes. Any failure here goes to the
                     // catch.
                     using (FileStream fs = File.OpenWrite( filePath ))
                     {
                        fs.Close();
                     }
                     File.Delete( filePath );

                     holder = true;
                  }
               }
               catch (Exception ex)
               {
                  holder = false;
                  new Android.App.AlertDialog.Builder( Activity )
                     .SetTitle( Resource.String.common_error )
                     .SetMessage( ex.Message )
                     .SetPositiveButton( Resource.String.ok, ( EventHandler<DialogClickEventArgs> )null ).Show();
                  // After an exception, the method returns without saving or closing, so the user
                  // can correct the path.
                  return;
               }

            }

            if (holder)
            {
               UserSettings.BlackBox_CustomFolder = DirVal;
               UserSettings.BlackBox_UseCustomFolder = _useCustomDir;
               Dismiss();
            }
            else
            {
               new Android.App.AlertDialog.Builder( Activity )
                          .SetTitle( Resource.String.common_error )
                          .SetMessage( Resource.String.error_invalid_folder )
                          .SetPositiveButton( Resource.String.ok, ( EventHandler<DialogClickEventArgs> )null ).Show();
            }

            return;
         }
         
         UserSettings.BlackBox_UseCustomFolder = _useCustomDir;
         Dismiss();
      }

      private void _dirVal_TextChanged( object sender, Android.Text.TextChangedEventArgs e )
      {
         if (_useCustomDir)
         {
            DirVal = e.Text.ToString();
         }
      }

      /// <summary>
      /// Blank results are ignored. The flag and DirVal are set before the radio button is checked,
      /// so the CheckedChange handler copies this path into the field.
      /// </summary>
      private void OnSelectedDir( string dir )
      {
         if (!string.IsNullOrWhiteSpace( dir ))
         {
            DirVal = dir;
            _useCustomDir = true;
            using (var radioGroup = Dialog.FindViewById<RadioGroup>( Resource.Id.radioGroup1 ))
            {
               if (radioGroup != null)
               {
                  radioGroup.Check( Resource.Id.radioButton2 );
               }
               using (var edit = Dialog.FindViewById<EditText>( Resource.Id.editText ))
               {
                  // The text is written explicitly as well, because Check does not raise
                  // CheckedChange when the custom option is already selected.
                  edit.Text = DirVal;
               }
            }
         }
      }

      #endregion
   }
   #endregion
}
