/*
 * A singleton Stopwatch counts time since the last start or extension, and a Threading.Timer polls
 * it on a pool thread. Set SessionDuration and OnSessionExpired before calling
 * StartTrackSessionAsync. On expiry the check stops the stopwatch, drops the timer and queues the
 * handler on the UI thread, so it fires once per start. All shared state is touched under
 * sessionLock.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GalneRio.Core.Helper
{
    /// <summary>
    /// Tracks user inactivity after sign in and raises OnSessionExpired once SessionDuration passes without interaction.
    /// </summary>
    public class SessionManager
    {
        private const int MIN_CHECK_INTERVAL_MS = 20;
        private const int MAX_CHECK_INTERVAL_MS = 1000;

        /// <summary>
        /// Lazy creates the single instance on the first read of Instance, and does so
        /// thread-safely.
        /// </summary>
        private static readonly Lazy<SessionManager> lazy = new Lazy<SessionManager>(() => new SessionManager());

        public static SessionManager Instance { get { return lazy.Value; } }

        private readonly Stopwatch stopWatch = new Stopwatch();
        private readonly object sessionLock = new object();
        private Timer sessionTimer;

        #region Properties
        public TimeSpan SessionDuration { get; set; }

        public EventHandler OnSessionExpired { get; set; }
        #endregion

        #region ctor
        private SessionManager()
        {
        }
        #endregion

        /// <summary>
        /// Start (or restart) tracking the session; returns at once, the check runs on a timer.
        /// </summary>
        public Task StartTrackSessionAsync()
        {
            lock (sessionLock)
            {
                // A zero or negative duration returns before the stopwatch or timer is touched.
                if (SessionDuration <= TimeSpan.Zero)
                {
                    return Task.CompletedTask;    // no session time configured
                }

                stopWatch.Restart();

                if (sessionTimer == null)
                {
                    // Polls at a tenth of the duration, clamped to 20–1000 ms: 15 minutes gives
                    // 90,000 ms, capped to 1000; 100 ms gives 10, raised to 20. The interval is
                    // fixed when the timer is made.
                    var interval = TimeSpan.FromMilliseconds(Math.Min(MAX_CHECK_INTERVAL_MS, Math.Max(MIN_CHECK_INTERVAL_MS, SessionDuration.TotalMilliseconds / 10)));
                    sessionTimer = new Timer(CheckSession, null, interval, interval);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The user did something: the session starts counting again.
        /// </summary>
        public void ExtendSession()
        {
            lock (sessionLock)
            {
                // After expiry the stopwatch is stopped, so extending cannot revive a session;
                // only StartTrackSessionAsync restarts it.
                if (stopWatch.IsRunning)
                {
                    stopWatch.Restart();
                }
            }
        }

        private void CheckSession(object state)
        {
            EventHandler sessionExpired;

            lock (sessionLock)
            {
                if (!stopWatch.IsRunning || stopWatch.Elapsed < SessionDuration)
                {
                    return;
                }

                stopWatch.Stop();
                sessionTimer?.Dispose();
                sessionTimer = null;
                // The handler is copied under the lock and invoked after the lock is released.
                sessionExpired = OnSessionExpired;
            }

            if (sessionExpired != null)
            {
                Device.BeginInvokeOnMainThread(() => sessionExpired(this, EventArgs.Empty));
            }
        }
    }
}
