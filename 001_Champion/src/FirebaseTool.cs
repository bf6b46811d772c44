/*
 * Runs Firebase's dependency check once and passes its result to every caller. A call made after
 * success invokes its callback at once, and calls made while the check runs are chained onto one
 * delegate that fires on success. After a failed check, every later call returns without invoking
 * its callback.
 */
using Firebase;

public static class FirebaseTool {
    private static bool isChecking = false;
    private static bool failedToFix = false;
    private static DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    private static bool isAvailable
    {
        get
        {
            return dependencyStatus == DependencyStatus.Available;
        }
    }

    private static OnDependencyAvailable onCheckAndFixDependenciesSuccess;
    public static void CheckAvailability(OnDependencyAvailable onAvailable)
    {
        if (isAvailable)
        {
            if (onAvailable != null) { onAvailable(); }
            return;
        }
        if (failedToFix) { return; }

        if (isChecking)
        {
            // Callbacks are combined with +=, so each one queued during the check runs once, in
            // the order it was added.
            onCheckAndFixDependenciesSuccess += onAvailable;
        }
        else
        {
            isChecking = true;
            onCheckAndFixDependenciesSuccess = onAvailable;

            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                isChecking = false;
                dependencyStatus = task.Result;
                if (isAvailable)
                {
                    if (onCheckAndFixDependenciesSuccess != null)
                    {
                        onCheckAndFixDependenciesSuccess();
                    }
                }
                else
                {
                    failedToFix = true;
                }
            });
        }
    }

    public delegate void OnDependencyAvailable();
}
