/*
 * Plays app sound resources through a MediaPlayer once audio focus is held, sending them to the
 * music stream or, when the speaker is forced or a Bluetooth headset is in use, to the voice-call
 * stream. A one-slot semaphore lets one sound own focus at a time: GetAudioFocus takes it and
 * keeps it while focus is granted, and AbandonAudioFocus gives it back when playback completes or
 * focus is lost. With a connected headset, GetAudioFocus starts Bluetooth SCO and awaits btResult,
 * which the SCO state receiver or a 10-second timeout completes. Deactivate stops SCO and
 * unregisters that receiver.
 */
using Android.Content;
using Android.Media;

using Java.Lang;
using System;
using Android.Net;
using System.Threading.Tasks;
using AndroidServices;
using Android.Util;
using System.Threading;
using System.IO;
using SpeedcamApp.AndroidComponents.BroadcastReceivers;

namespace SpeedcamApp.AndroidComponents
{
	public class SoundManager : Java.Lang.Object, AudioManager.IOnAudioFocusChangeListener
	{
		private Context mContext;
		private UserSettingsManager mUserSettingsManager;

		private AudioManager mAudioManager;
		private MediaPlayer mMediaPlayer;
		/// <summary>
		/// Cancelled when the SCO link connects or fails, which wakes TimeoutBluetooth before its
		/// 10-second wait ends; set back to null once that wait task finishes.
		/// </summary>
		private CancellationTokenSource ccVoiceCommandTimeout;
		/// <summary>
		/// Created on the first StartBluetoothSco and kept registered until Deactivate.
		/// </summary>
		private ScoStateReceiver mScoStateReceiver;
        /// <summary>
        /// Set only while GetAudioFocus is awaiting the SCO outcome; the receiver or the timeout
        /// completes it with true or false.
        /// </summary>
        TaskCompletionSource<bool> btResult;


        public SoundManager(Context ctx, UserSettingsManager userSettingsManager)
		{
			// With a null context the constructor returns before the settings and audio managers
			// are set, so later calls on this instance meet null fields.
			mContext = ctx; if (mContext == null) return;
			mUserSettingsManager = userSettingsManager;
			mAudioManager = ctx.GetSystemService(Context.AudioService) as AudioManager;
		}

		/// <summary>
		/// Only a permanent loss while a sound is playing is handled: the player is stopped,
		/// released and dropped, and focus is abandoned, which frees the semaphore; transient
		/// losses leave playback running.
		/// </summary>
		public void OnAudioFocusChange(AudioFocus focusChange)
		{
			if (focusChange == AudioFocus.Loss)
			{
				if (mMediaPlayer != null)
				{
					if (mMediaPlayer.IsPlaying)
					{
						mMediaPlayer.Stop();
						mMediaPlayer.Release();
						mMediaPlayer = null;
						AbandonAudioFocus();
					}
				}
			}
		}

		/// <summary>
		/// Runs when a sound finishes; abandoning focus here releases the semaphore taken in
		/// GetAudioFocus so the next PlaySound can get focus.
		/// </summary>
		private void MediaPlayer_Completion(object sender, EventArgs e)
		{
			mMediaPlayer.Release();
			AbandonAudioFocus();

		}

        /// <summary>
        /// Starts with one slot, taken in GetAudioFocus and returned either there when focus is not
        /// granted or later in AbandonAudioFocus.
        /// </summary>
        private readonly SemaphoreSlim sSemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Pleays an audio system sound using the correct stream type.
        /// </summary>
        /// <param name="ResourceId">Android Resource id of file to play</param>
        /// <returns>Awaitable</returns>
        public async Task PlaySound(int ResourceId)
        {
            // With sounds disabled, focus is never requested and the semaphore is not touched.
            if (mUserSettingsManager.SoundsEnabled == false) return;

            DebugLog(@"Play Sound:" + mContext.Resources.GetResourceName(ResourceId));

            // If focus is refused nothing plays, and GetAudioFocus has already released the
            // semaphore.
            var res = await GetAudioFocus();
            if (res == AudioFocusRequest.Granted)
            {
                DebugLog(@"Audio Focus Granted");
                Android.Net.Uri path = Android.Net.Uri.Parse(ContentResolver.SchemeAndroidResource + "://" + mContext.PackageName + @"/" + ResourceId);
                mMediaPlayer = new MediaPlayer();                
                mMediaPlayer.Completion += MediaPlayer_Completion;
                // The stream type is set before SetDataSource and Prepare, as MediaPlayer
                // requires; Prepare then loads the resource synchronously before Start.
                mMediaPlayer.SetAudioStreamType(GetStreamType());
                mMediaPlayer.SetDataSource(mContext, path);
                mMediaPlayer.Prepare();
                mMediaPlayer.Start();                
            }
        }


        /// <summary>
        /// Music is chosen only when the speaker is not forced, SCO is off and no usable headset is
        /// found; any one of these picks VoiceCall, so ForcePhoneSpeaker true gives VoiceCall even
        /// with no headset.
        /// </summary>
        public Android.Media.Stream GetStreamType()
        {
            //"Force Phone Speaker" is off and no external device is connected, so lets use the default phone music stream
            Android.Media.Stream streamType = (!mUserSettingsManager.ForcePhoneSpeaker && !mAudioManager.BluetoothScoOn && IsBluetoothHeadsetConnectedandBluetoothOn() == false) ? Android.Media.Stream.Music : Android.Media.Stream.VoiceCall;
            DebugLog(@"GetStreamType" +  streamType);
            return streamType;
        }

		/// <summary>
		/// true puts the audio manager in in-call mode with the speakerphone on; false returns to
		/// normal mode with it off, which AbandonAudioFocus always does.
		/// </summary>
		public void ForceSpeaker(bool forceOn)
		{
			if (forceOn)
			{
				mAudioManager.Mode = Mode.InCall;
				mAudioManager.SpeakerphoneOn = true;
			}
			else
			{
				mAudioManager.Mode = Mode.Normal;
				mAudioManager.SpeakerphoneOn = false;
			}
		}


        /// <summary>
        /// Returns the audio focus
        /// </summary>
        /// <returns>AudioFocus status indicating result of focus request</returns>
        public async Task<AudioFocusRequest> GetAudioFocus()
        {
            DebugLog(@"Waiting for Focus");
            // Blocks the calling thread until the previous focus holder releases the slot.
            sSemaphore.Wait();
            DebugLog(@"Got Focus");
            AudioFocusRequest res = AudioFocusRequest.Failed;
          
            try
            {
                // A forced speaker is applied before the request, so focus is asked for on the
                // voice-call stream while in in-call mode.
                if (mUserSettingsManager.ForcePhoneSpeaker) ForceSpeaker(true);
                // GainTransientMayDuck asks for short-lived focus and lets other apps keep playing
                // at lower volume.
                res = mAudioManager.RequestAudioFocus(this, GetStreamType(), AudioFocus.GainTransientMayDuck);

                if (res == AudioFocusRequest.Granted)
                {
                	if (IsBluetoothHeadsetConnectedandBluetoothOn())
                	{
                    // Created before SCO starts so the receiver or the timeout has something to
                    // complete, however soon the answer comes.
                    btResult = new TaskCompletionSource<bool>();

                    StartBluetoothSco();
                    bool bthresult = await btResult.Task;
                    btResult = null;

                    DebugLog(@"Bluetooth Headset enabled for communication: " + bthresult);

                    // On failure AbandonAudioFocus releases the semaphore; res still holds
                    // Granted, so the finally block does not release it a second time.
                    if (!bthresult)
                    {
                        AbandonAudioFocus();
                        return AudioFocusRequest.Failed;                        
                    }
                    // After a successful SCO link a fixed 5-second wait passes before Granted is
                    // returned.
                    await Task.Delay(5000);
                	}
                }

                return res;
            }
            finally
            {
                DebugLog(@"Releasing Focus = " + res);
                // Releases only when focus was not granted; a granted slot stays held until
                // AbandonAudioFocus.
                if (res != AudioFocusRequest.Granted) sSemaphore.Release();
            }
        }

		/// <summary>
		/// Each call releases one semaphore slot, so it pairs with one granted GetAudioFocus. SCO
		/// is stopped and normal speaker mode restored before focus is given back.
		/// </summary>
		public void AbandonAudioFocus()
		{
            DebugLog(@"AbandonAudioFocus");
            StopBluetoothSco();
			ForceSpeaker(false);

			AudioFocusRequest res = mAudioManager.AbandonAudioFocus(this);
			sSemaphore.Release();
		}

		/// <summary>
		/// The body is empty, so every DebugLog call has no effect.
		/// </summary>
		public void DebugLog(string log)
		{
		}

        #region Bluetooth Headset Management

        /// <summary>
        /// True only when the speaker is not forced, A2DP and SCO are both off, a default adapter
        /// exists, the headset profile is connected and SCO is available off call. An SCO link that
        /// is already on yields false, so GetAudioFocus does not start another one.
        /// </summary>
        private bool IsBluetoothHeadsetConnectedandBluetoothOn()
        {
            if (mUserSettingsManager.ForcePhoneSpeaker)
            {
                return false;
            }

            if (mAudioManager.BluetoothA2dpOn)
            {
                return false;
            }


            if (mAudioManager.BluetoothScoOn)
            {
                return false;
            }


            var adapter = (Android.Bluetooth.BluetoothAdapter.DefaultAdapter);

            if (adapter == null)
            {
                return false;
            }

            var state = adapter.GetProfileConnectionState(Android.Bluetooth.ProfileType.Headset);
            if (state != Android.Bluetooth.ProfileState.Connected)
            {
                return false;
            }

			return mAudioManager.IsBluetoothScoAvailableOffCall; 
        }


        /// <summary>
        /// starts bluetooth sco to the connected hfp device
        /// </summary>
        public void StartBluetoothSco()
        {

            DebugLog(@"StartBluetoothSco");
            if (mScoStateReceiver == null)
            {
                mScoStateReceiver = new ScoStateReceiver();
                mScoStateReceiver.OnScoStateChange += MScoStateReceiver_OnScoStateChange;
                mContext.RegisterReceiver(mScoStateReceiver, new IntentFilter(AudioManager.ActionScoAudioStateUpdated));
            }

            //dump some info about current state
            Mode currentmode = mAudioManager.Mode;
            bool beforestate = mAudioManager.BluetoothScoOn;
            DebugLog(@"Before BT SCO setting the currentmode is: " + currentmode + ", sco is on: " + beforestate);

            // In-call mode is set before SCO is started, and the manager's SCO flag is turned on
            // after the start request.
            mAudioManager.Mode = Mode.InCall;
            mAudioManager.StartBluetoothSco();
            mAudioManager.BluetoothScoOn = true;


            // Runs the 10-second timeout on a pool thread; the continuation sets the token source
            // back to null once the wait ends.
            ccVoiceCommandTimeout = new CancellationTokenSource();
            var BtConnectTask = Task.Run(TimeoutBluetooth, ccVoiceCommandTimeout.Token).ContinueWith((Task) =>
            {
                ccVoiceCommandTimeout = null;
                return ccVoiceCommandTimeout;
            });
        }

        private void MScoStateReceiver_OnScoStateChange(ScoAudioState state)
        {
            DebugLog(@"OnScoStateChange " + state);

            // A connected link cancels the timeout, which wakes its wait, and reports success to
            // GetAudioFocus.
            if (state == ScoAudioState.Connected)
            {
                if (ccVoiceCommandTimeout != null) ccVoiceCommandTimeout.Cancel();

                if (btResult != null)
                {
                    // The result may already be set, for example when the timeout has already
                    // failed it.
                    btResult.TrySetResult(true);
                }
            }
            else if (state == ScoAudioState.Error)
            {
                // An error also cancels the timeout and reports failure; any other SCO state is
                // ignored.
                if (ccVoiceCommandTimeout != null) ccVoiceCommandTimeout.Cancel();
                if (btResult != null)
                {
                    btResult.TrySetResult(false);

                }
            }
        }


  
        /// <summary>
        /// stops bluetooth sco to the connected hfp device
        /// </summary>
        public void StopBluetoothSco()
        {
            DebugLog(@"StopBluetoothSco");
            // When SCO is already off nothing is changed, including the audio mode.
            if (mAudioManager.BluetoothScoOn)
            {
                mAudioManager.StopBluetoothSco();
                mAudioManager.BluetoothScoOn = false;
                mAudioManager.Mode = Mode.Normal;
            }
        }

        /// <summary>
        /// Stops SCO and unregisters the receiver; a later StartBluetoothSco registers a new one.
        /// </summary>
        public void Deactivate()
        {
            DebugLog(@"Deactivate");
            StopBluetoothSco();

            if (mScoStateReceiver != null)
            {
                mContext.UnregisterReceiver(mScoStateReceiver);
                mScoStateReceiver = null;
            }
        }

        #endregion

        private void TimeoutBluetooth ()
        {
            // WaitOne returns true when an SCO state change cancels the token within 10 seconds,
            // and the method then changes nothing.
            var ret = ccVoiceCommandTimeout.Token.WaitHandle.WaitOne(10000);
            if (ret)
            {
                return;
            }

            DebugLog(@"TimeoutBluetooth");
            // With no answer in time, SCO is stopped and GetAudioFocus is told the link failed.
            StopBluetoothSco();

            if (btResult != null) btResult.SetResult(false);

        }
	}
}
