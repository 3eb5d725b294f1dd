/*
 * Tracks which session tokens are live and which users were recently kicked out, and holds a
 * kicked-out user back until a grace period has passed. RecordKickOut stamps the time.
 * WaitForGracePeriodAsync waits out whatever remains of the grace period and then clears the
 * stamp. Both maps are concurrent dictionaries shared by all callers.
 */
namespace QlmPortalNetCore.Services;

public class ConcurrentSessionService
{
    private int _gracePeriodSeconds = BlobArrayReader.GetInt32(7);

    public int GracePeriodSeconds
    {
        get => _gracePeriodSeconds;
        set => _gracePeriodSeconds = value;
    }

    private readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.DateTime> _recentlyKickedOutUsers = new();

    private readonly System.Collections.Concurrent.ConcurrentDictionary<string, bool> _activeSessions = new();

    public void RegisterSession(string sessionToken)
    {
        if (!string.IsNullOrEmpty(sessionToken))
        {
            // The stored value is never read; only the key's presence matters to HasActiveSession.
            _activeSessions[sessionToken] = false;
        }
    }

    public void UnregisterSession(string sessionToken)
    {
        if (!string.IsNullOrEmpty(sessionToken))
        {
            _activeSessions.TryRemove(sessionToken, out _);
        }
    }

    public bool HasActiveSession(string existingSessionToken)
    {
        if (!string.IsNullOrEmpty(existingSessionToken))
        {
            return _activeSessions.ContainsKey(existingSessionToken);
        }
        // A null or empty token skips the lookup, so the answer comes from the setting instead.
        return QlmUtils.QlmSettings.MapSelectorValue(0) != 0;
    }

    public void RecordKickOut(string userId)
    {
        // A second kick-out overwrites the first, restarting the grace period from the latest
        // time.
        _recentlyKickedOutUsers[userId] = System.DateTime.UtcNow;
    }

    public async System.Threading.Tasks.Task WaitForGracePeriodAsync(string userId, System.Threading.CancellationToken cancellationToken = default)
    {
        if (_recentlyKickedOutUsers.TryGetValue(userId, out var kickedOutTime))
        {
            var elapsed = System.DateTime.UtcNow - kickedOutTime;
            var grace = System.TimeSpan.FromSeconds(_gracePeriodSeconds);
            // With a 10-second grace and 3 seconds elapsed, this waits 7 seconds. Cancellation
            // throws here, so the entry is not removed.
            if (elapsed < grace)
            {
                await System.Threading.Tasks.Task.Delay(grace - elapsed, cancellationToken);
            }
            // Removing the entry after the wait, only if it still holds the same time, means later sign-ins skip the delay.
            _recentlyKickedOutUsers.TryRemove(new System.Collections.Generic.KeyValuePair<string, System.DateTime>(userId, kickedOutTime));
        }
    }
}
