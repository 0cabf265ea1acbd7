/*
 * Holds the player's persistent progress as a single-instance component and keeps three copies in
 * step: an encrypted local profile in PlayerPrefs, an encrypted backup, and a cloud save. Awake
 * loads the local profile, merges in the backup and subscribes to login changes. On login, pending
 * leaderboard scores are submitted and the cloud save is loaded and merged. Methods that change
 * data update ProfileData and then call Save, which bumps the action counter for cloud-bound
 * changes, queues the encrypted JSON for FixedUpdate to write locally, and uploads it.
 * DispatchChanged notifies listeners after each change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class PlayerProfile : MonoBehaviour
{
    public delegate void OnChanged ();

    public Planes planes;
    public CloudSaveManager cloudSave;

    private const string PROFILE = "profile";
    private const string PROFILE_BACKUP = "profileBackup";
    /// <summary>
    /// Holds the encrypted profile waiting to be written. Save sets it and FixedUpdate clears it
    /// after writing, so several saves within one physics step produce a single write.
    /// </summary>
    private string profileToSave;
    private ProfileData profileData;

    public static event OnChanged ChangedListeners;
    public static PlayerProfile instance;

    /// <summary>
    /// These per-mode flags hold 1 once the leaderboard score was reported successfully and 0 while
    /// a submission is pending.
    /// </summary>
    private const string NORMAL_SCORE_UPLOADED = "scoreUploaded";
    private const string FAST_SCORE_UPLOADED = "fastScoreUploaded";

    private const string BACKUP_RESTORED = "backupRestored";

    /// <summary>
    /// Written with the invariant culture, so the stored date has the same form on every device.
    /// </summary>
    private const string GAME_DATE_FORMAT = "yyyy-MM-dd";

    void Awake ()
    {
        // The first instance becomes the singleton, and a later duplicate destroys its own
        // GameObject.
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy (this.gameObject);
        }
        cloudSave.Initialize (CloudSaveLoaded);
        // LoadValues must run before RestoreBackup, which merges into the profileData that
        // LoadValues creates.
        LoadValues ();
        RestoreBackup ();
        SocialController.LoginChangedListeners += LoginChanged;
    }

    void Start ()
    {
        // Pushes the loaded unlocked plane ids to the shop items.
        UpdatePlanes ();
    }

    void OnDestroy ()
    {
        SocialController.LoginChangedListeners -= LoginChanged;
    }

    void LoadValues ()
    {
        // A default profile is created first, so a missing key still leaves a usable profile.
        profileData = new ProfileData ();

        if (!PlayerPrefs.HasKey (PROFILE)) {
            return;
        }

        string profile = null;
        try {
            string fromData = PlayerPrefs.GetString (PROFILE);
            string passCode = "PROFILE_PASSCODE_PLACEHOLDER";
            profile = Encryption.EncryptionHelper.Decrypt (fromData, passCode);
        } catch {
        }
        // If decryption throws, profile stays null and FromJSON keeps every default.
        profileData.FromJSON (profile);

        // SaveBackup is called only here, so the backup holds the profile as it was on the first
        // load that found no backup key.
        if (!PlayerPrefs.HasKey (PROFILE_BACKUP)) {
            SaveBackup ();
        }
    }

    private void RestoreBackup() {
        // Returns early only when there is no backup key and a restore was already recorded.
        // Whenever a backup key exists, it is merged on every launch.
        if (!PlayerPrefs.HasKey (PROFILE_BACKUP) && PlayerPrefs.HasKey (BACKUP_RESTORED) && PlayerPrefs.GetInt (BACKUP_RESTORED) == 1) {
            return;
        }

        string profile = null;
        try {
            string fromData = PlayerPrefs.GetString (PROFILE_BACKUP);
            string passCode = "BACKUP_PASSCODE_PLACEHOLDER";
            profile = Encryption.EncryptionHelper.Decrypt (fromData, passCode);
        } catch {
        }
        
        ProfileData backupProfileData = new ProfileData ();
        backupProfileData.FromJSON (profile);
        // Join keeps the larger value of most counters and takes points, planes and the day streak
        // from whichever side has more actions.
        profileData.Join (backupProfileData);

        UpdatePlanes ();
        DispatchChanged ();
        // Recording the restore makes later launches without a backup key skip this method.
        PlayerPrefs.SetInt (BACKUP_RESTORED, 1);
        PlayerPrefs.Save ();
    }

    private void UpdatePlanes()
    {
        List<int> unlockedPlaneIds = new List<int> ();
        // Copies the ids so Planes receives a separate list.
        foreach (int planeId in profileData.unlockedPlaneIds) {
            unlockedPlaneIds.Add (planeId);
        }
        planes.SetUnlockedPlanes (unlockedPlaneIds);
    }

    void LoginChanged (bool loggedIn)
    {
        if (!loggedIn) {
            return;
        }
        // Scores are submitted first; the cloud load then reports back through CloudSaveLoaded,
        // which Awake registered.
        SubmitScores ();
        LoadCloudSave ();
    }

    void LoadCloudSave ()
    {
        cloudSave.Load ();
    }

    /// <summary>
    /// Merges a downloaded cloud profile into the local one and decides whether the cloud copy
    /// needs replacing.
    /// </summary>
    void CloudSaveLoaded (byte[] data) {
        // Empty data means there is no cloud save. The local profile is uploaded only if it has
        // recorded at least one action.
        if (data.Length == 0) {
            if (profileData.actions > 0) {
                SaveToCloud ();
            }
            return;
        }
        string fromData = FromBytes (data);
        string passCode = "CLOUD_PASSCODE_PLACEHOLDER";
        string profile = Encryption.EncryptionHelper.Decrypt (fromData, passCode);
        ProfileData cloudProfileData = new ProfileData (profile);
        long oldActions = profileData.actions;
        profileData.Join (cloudProfileData);
        UpdatePlanes ();
        // This saves locally only, so the merge neither increments actions nor uploads.
        Save (false);
        DispatchChanged ();
        // If the cloud copy had fewer actions, the merged profile is pushed back up. For example,
        // with local 12 and cloud 9, the merge keeps 12 and uploads. With cloud 15, local takes
        // the cloud's points and nothing is uploaded.
        if (cloudProfileData.actions < oldActions) {
            SaveToCloud ();
        }
    }

    void SubmitScores ()
    {
        string message = "from login";
        // A score is submitted on login when its flag is missing or 0. The flag becomes 1 only
        // after a successful report, so a failed upload is retried on the next login.
        if (!PlayerPrefs.HasKey (NORMAL_SCORE_UPLOADED) || PlayerPrefs.GetInt (NORMAL_SCORE_UPLOADED) == 0) {
            SocialController.instance.SubmitScore ((int)profileData.normalLeaderboardScore, message, GameMode.Normal, (bool result) => {
                Debug.Log ("Normal Score Reported: " + result);
                if (result) {
                    PlayerPrefs.SetInt (NORMAL_SCORE_UPLOADED, 1);
                }
            });
        }

        if (!PlayerPrefs.HasKey (FAST_SCORE_UPLOADED) || PlayerPrefs.GetInt (FAST_SCORE_UPLOADED) == 0) {
            SocialController.instance.SubmitScore ((int)profileData.fastLeaderboardScore, message, GameMode.Fast, (bool result) => {
                Debug.Log ("Normal Score Reported: " + result);
                if (result) {
                    PlayerPrefs.SetInt (FAST_SCORE_UPLOADED, 1);
                }
            });
        }
    }

    /// <summary>
    /// Records a finished game and returns true when the score beats the stored best for its mode.
    /// Beating the leaderboard score also submits it right away.
    /// </summary>
    public bool UpdateScore (GameState gameState)
    {
        int score = gameState.Score;
        GameMode mode = gameState.GameMode;
        bool bestScore = false;

        if (mode == GameMode.Normal) {
            // The leaderboard score and the best score are compared separately, so either can rise
            // without the other.
            if (score > (int)profileData.normalLeaderboardScore) {
                profileData.normalLeaderboardScore.Value = score;
                UpdateLeaderboardScore (mode);
            }
            if (score > (int)profileData.bestNormalScore) {
                bestScore = true;
                profileData.bestNormalScore.Value = score;
            }
        }

        if (mode == GameMode.Fast) {
            if (score > (int)profileData.fastLeaderboardScore) {
                profileData.fastLeaderboardScore.Value = score;
                UpdateLeaderboardScore (mode);
            }
            if (score > (int)profileData.bestFastScore) {
                bestScore = true;
                profileData.bestFastScore.Value = score;
            }
        }

        GamesPlayed++;
        // Only positive scores add to points, while the games played count grows on every call.
        if (score > 0) {
            Points += score;
        }
        if (gameState.StarsCollected > 0) {
            TotalStars += gameState.StarsCollected;
        }
        if (gameState.NumShieldsCollected > 0) {
            TotalShieldsCollected += gameState.NumShieldsCollected;
        }
        if (gameState.NumSpeedsCollected > 0) {
            TotalSpeedsCollected += gameState.NumSpeedsCollected;
        }
        // The streak is updated before Save, so the new date and count go into the same save.
        UpdateSubsequentDaysPlayed ();
        // Save only encrypts into profileToSave and starts the cloud save; FixedUpdate writes
        // PlayerPrefs.
        Save ();
        DispatchChanged ();
        return bestScore;
    }

    /// <summary>
    /// Compares against the last date played. A gap of exactly one whole day extends the streak,
    /// more restarts it at 1, and under a day leaves it as is. The date is stored as year-month-day
    /// in the invariant culture, so it reads the same under any culture.
    /// </summary>
    private void UpdateSubsequentDaysPlayed()
    {
        DateTime currentDateTime = DateTime.Now;
        // An empty date means no game has been recorded yet, so the streak starts at 1.
        if (profileData.yesterdayGameDate.Length == 0) {
            profileData.yesterdayGameDate = currentDateTime.ToString (GAME_DATE_FORMAT, CultureInfo.InvariantCulture);
            profileData.subsequentDaysPlayed.Value = 1;
        } else {
            DateTime yesterday;
            if (!DateTime.TryParseExact (profileData.yesterdayGameDate, GAME_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out yesterday)) {
                // Dates stored before were written in the device's culture.
                DateTime.TryParse (profileData.yesterdayGameDate, out yesterday);
            }
            // Days counts whole days between the full timestamps, and the stored date parses to
            // midnight. Playing at 23:00 the next day gives 1; playing the day after that gives 2.
            // If both parses fail, yesterday is DateTime.MinValue, so the gap is large and the
            // streak restarts at 1.
            int dayDiff = currentDateTime.Subtract (yesterday).Days;
            if (dayDiff == 1) {
                profileData.yesterdayGameDate = currentDateTime.ToString (GAME_DATE_FORMAT, CultureInfo.InvariantCulture);
                profileData.subsequentDaysPlayed.Value = (int)profileData.subsequentDaysPlayed + 1;
            } else if (dayDiff > 1) {
                profileData.yesterdayGameDate = currentDateTime.ToString (GAME_DATE_FORMAT, CultureInfo.InvariantCulture);
                profileData.subsequentDaysPlayed.Value = 1;
            }
        }
    }

    public void AddCoins (int amount)
    {
        // Zero and negative amounts are ignored.
        if (amount <= 0) {
            return;
        }
        Points += amount;
        Save ();
        DispatchChanged ();
    }

    void UpdateLeaderboardScore (GameMode gameMode)
    {
        string scoreUploadedKey = gameMode == GameMode.Fast ? FAST_SCORE_UPLOADED : NORMAL_SCORE_UPLOADED;
        int score = (int)(gameMode == GameMode.Fast ? profileData.fastLeaderboardScore : profileData.normalLeaderboardScore);
        // The score is marked not uploaded before submitting, so if success is never reported, the
        // next login resubmits it.
        PlayerPrefs.SetInt (scoreUploadedKey, 0);
        SocialController.instance.SubmitScore (score, "after game", gameMode, (bool result) => {
            if (result) {
                PlayerPrefs.SetInt (scoreUploadedKey, 1);
            }
        });
    }

    public void SetSelectedPlane (int selectedPlaneId)
    {
        // The plane choice is saved locally only, with no action increment and no cloud upload.
        if ((int)profileData.planeId == selectedPlaneId) {
            return;
        }
        profileData.planeId.Value = selectedPlaneId;
        Save (false);
    }

    void DispatchChanged ()
    {
        if (ChangedListeners != null) {
            ChangedListeners ();
        }
    }

    public int NumUnlockedPlanes { 
        get { return profileData.unlockedPlaneIds.Count; }
    }

    /// <summary>
    /// Accepts a purchase only when the price equals the fixed price for planes 1 to 7 and the
    /// player has at least that many points. Any other id, including 0 and ids above 7, passes with
    /// any positive price.
    /// </summary>
    public bool CanBuyPlane (int planeId, int points)
    {
        if (points <= 0) {
            return false;
        }
        if (planeId == 1 && points != 500) {
            return false;
        }
        if (planeId == 2 && points != 2000) {
            return false;
        }
        if (planeId == 3 && points != 5000) {
            return false;
        }
        if (planeId == 4 && points != 20000) {
            return false;
        }
        if (planeId == 5 && points != 35000) {
            return false;
        }
        if (planeId == 6 && points != 50000) {
            return false;
        }
        if (planeId == 7 && points != 80000) {
            return false;
        }
        if (Points < points) {
            return false;
        }
        return true;
    }

    public bool BuyPlane (int planeId, int points)
    {
        if (CanBuyPlane (planeId, points)) {
            Points -= points;
            // Contains keeps each id in the list only once.
            if (!profileData.unlockedPlaneIds.Contains (planeId)) {
                profileData.unlockedPlaneIds.Add (planeId);
            }
            Save ();
            DispatchChanged ();
            return true;
        } else {
            return false;
        }
    }

    public void SetAdsRemoved (bool adsRemoved)
    {
        // Setting the same value returns early, so it neither saves nor counts as an action.
        if ((bool)profileData.adsRemoved == adsRemoved) {
            return;
        }
        profileData.adsRemoved.Value = adsRemoved;
        Save ();
        DispatchChanged ();
    }

    void Save ()
    {
        Save (true);
    }

    /// <summary>
    /// Passing true marks a real change: actions grows by 1 and the JSON is uploaded. Passing false
    /// only queues the local write.
    /// </summary>
    void Save (bool saveToCloud)
    {
        if (saveToCloud) {
            profileData.actions = profileData.actions + 1;
        }
        string profileJSON = profileData.ToJSON ();
        // Uses the same pass code that LoadValues decrypts with, and FixedUpdate writes the
        // result.
        profileToSave = Encryption.EncryptionHelper.Encrypt (profileJSON, "PROFILE_PASSCODE_PLACEHOLDER");
        Debug.Log (profileJSON);
        if (saveToCloud) {
            SaveToCloud (profileJSON);
        }
    }

    /// <summary>
    /// Called without an argument, it serializes the current profile.
    /// </summary>
    void SaveToCloud (string profileJSON = "")
    {
        if (profileJSON.Length == 0) {
            profileJSON = profileData.ToJSON ();
        }
        cloudSave.Save (CreateCloudSave (profileJSON));
    }

    /// <summary>
    /// Cloud data is the encrypted JSON encoded as UTF-8 bytes. CloudSaveLoaded reverses this with
    /// FromBytes and the same pass code.
    /// </summary>
    byte[] CreateCloudSave (string profileJSON)
    {
        string passCode = "CLOUD_PASSCODE_PLACEHOLDER";
        string saveData = Encryption.EncryptionHelper.Encrypt (profileJSON, passCode);
        return ToBytes (saveData);
    }

    void SaveBackup() {
        string backupDataString = Encryption.EncryptionHelper.Encrypt(profileData.ToJSON(), "BACKUP_PASSCODE_PLACEHOLDER");
        PlayerPrefs.SetString (PROFILE_BACKUP, backupDataString);
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// Writes the queued profile at most once per physics step.
    /// </summary>
    void FixedUpdate ()
    {
        if (profileToSave != null) {
            PlayerPrefs.SetString (PROFILE, profileToSave);
            PlayerPrefs.Save ();
            profileToSave = null;
        }
    }

    byte[] ToBytes (string fromString) {
        return System.Text.Encoding.UTF8.GetBytes (fromString);
    }

    string FromBytes (byte[] bytes) {
        return System.Text.Encoding.UTF8.GetString (bytes);
    }

    /// <summary>
    /// The profile's fields and their JSON keys. Counters are SaltedInt and SaltedBool values, each
    /// constructed with a random number from -1000 to 999.
    /// </summary>
    class ProfileData {
        private const string ACTIONS1 = "a1";
        private const string ACTIONS2 = "a2";
        private const string BEST_NORMAL_SCORE = "bestScore";
        private const string BEST_FAST_SCORE = "bestFastScore";
        private const string POINTS = "points";
        private const string TOTAL_STARS = "tStars";
        private const string NORMAL_LEADERBOARD_SCORE = "leaderboardScore";
        private const string FAST_LEADERBOARD_SCORE = "fastLeaderboardScore";
        private const string UNLOCKED_PLANES = "unlockedPlanes";
        private const string SELECTED_PLANE = "selectedPlane";
        private const string YESTERDAY_GAME_DATE = "YGD";
        private const string SUBSEQUENT_DAYS_PLAYED = "sDaysPlayed";
        private const string ADS_REMOVED = "r";
        private const string GAMES_PLAYED = "gamesPlayed";
        private const string TOTAL_SHIELDS = "tShields";
        private const string TOTAL_SPEEDS = "tSpeeds";

        /// <summary>
        /// Actions is split into two ints for JSON: a1 holds actions mod 1e9 and a2 holds actions /
        /// 1e9. For example, 2,500,000,003 is stored as a1 500000003 and a2 2.
        /// </summary>
        private const long SECOND_ACTIONS_MULTIPLIER = 1000000000L;

        public long actions;
        public SaltedInt bestNormalScore;
        public SaltedInt bestFastScore;
        public SaltedInt normalLeaderboardScore;
        public SaltedInt fastLeaderboardScore;
        public SaltedInt points;
        public SaltedInt totalStars;
        public SaltedInt planeId;
        public SaltedBool adsRemoved;
        public SaltedInt gamesPlayed;
        public List<int> unlockedPlaneIds;
        public string yesterdayGameDate;
        public SaltedInt subsequentDaysPlayed;
        public SaltedInt totalShields;
        public SaltedInt totalSpeeds;

        public ProfileData() {
            CreateValues ();
        }

        public ProfileData (string json) {
            CreateValues ();
            FromJSON (json);
        }

        private void CreateValues() {
            actions = 0;

            bestNormalScore = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));
            bestFastScore = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));

            normalLeaderboardScore = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));
            fastLeaderboardScore = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));

            points = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));
            totalStars = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));
            planeId = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));
            adsRemoved = new SaltedBool (false, UnityEngine.Random.Range (-1000, 1000));
            gamesPlayed = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));

            // Plane 0 is owned from the start.
            unlockedPlaneIds = new List<int> { 0 };
            yesterdayGameDate = string.Empty;
            subsequentDaysPlayed = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));

            totalShields = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));
            totalSpeeds = new SaltedInt (0, UnityEngine.Random.Range (-1000, 1000));
        }

        public void FromJSON(string profile) {
            // A null string leaves every default in place, and any key missing from the JSON keeps
            // its default too.
            if (profile != null) {
                var jsonObject = SimpleJSON.JSON.Parse (profile);
                if (jsonObject [BEST_NORMAL_SCORE] != null) {
                    bestNormalScore.Value = jsonObject [BEST_NORMAL_SCORE].AsInt;
                }
                if (jsonObject [BEST_FAST_SCORE] != null) {
                    bestFastScore.Value = jsonObject [BEST_FAST_SCORE].AsInt;
                }
                if (jsonObject [NORMAL_LEADERBOARD_SCORE] != null) {
                    normalLeaderboardScore.Value = jsonObject [NORMAL_LEADERBOARD_SCORE].AsInt;
                }
                if (jsonObject [FAST_LEADERBOARD_SCORE] != null) {
                    fastLeaderboardScore.Value = jsonObject [FAST_LEADERBOARD_SCORE].AsInt;
                }
                if (jsonObject [POINTS] != null) {
                    points.Value = jsonObject [POINTS].AsInt;
                }
                if (jsonObject [TOTAL_STARS] != null) {
                    totalStars.Value = jsonObject [TOTAL_STARS].AsInt;
                }
                if (jsonObject [SELECTED_PLANE] != null) {
                    planeId.Value = jsonObject [SELECTED_PLANE].AsInt;
                }
                if (jsonObject [GAMES_PLAYED] != null) {
                    gamesPlayed.Value = jsonObject [GAMES_PLAYED].AsInt;
                }
                if (jsonObject [ADS_REMOVED] != null) {
                    // Any nonzero value reads as true, and ToJSON writes 2 for true.
                    adsRemoved.Value = jsonObject [ADS_REMOVED].AsInt != 0;
                }
                if (jsonObject [UNLOCKED_PLANES] != null) {
                    SimpleJSON.JSONArray planeIds = jsonObject [UNLOCKED_PLANES].AsArray;
                    // The saved list replaces the default, so plane 0 is present only if it was
                    // saved.
                    unlockedPlaneIds.Clear ();
                    for (int i = 0; i < planeIds.Count; i++) {
                        unlockedPlaneIds.Add (planeIds [i].AsInt);
                    }
                }
                if (jsonObject [YESTERDAY_GAME_DATE] != null) {
                    yesterdayGameDate = jsonObject [YESTERDAY_GAME_DATE];
                }
                if (jsonObject [SUBSEQUENT_DAYS_PLAYED] != null) {
                    subsequentDaysPlayed.Value = jsonObject [SUBSEQUENT_DAYS_PLAYED].AsInt;
                }
                if (jsonObject [TOTAL_SHIELDS] != null) {
                    totalShields.Value = jsonObject [TOTAL_SHIELDS].AsInt;
                }
                if (jsonObject [TOTAL_SPEEDS] != null) {
                    totalSpeeds.Value = jsonObject [TOTAL_SPEEDS].AsInt;
                }
                // Without both a1 and a2, actions is estimated from points and planes. For
                // example, 4500 points and 3 unlocked planes give 4 + 40 + 1 = 45.
                if (jsonObject [ACTIONS1] != null && jsonObject [ACTIONS2] != null) {
                    actions = jsonObject [ACTIONS1].AsInt + SECOND_ACTIONS_MULTIPLIER * jsonObject [ACTIONS2].AsInt;
                } else {
                    // set actions according to points
                    actions = (int)points / 1000 + (unlockedPlaneIds.Count - 1) * 20 + 1;
                }
            }
        }

        public string ToJSON() {
            SimpleJSON.JSONNode profile = SimpleJSON.JSON.Parse ("{}");
            profile [BEST_NORMAL_SCORE].AsInt = (int)bestNormalScore;
            profile [NORMAL_LEADERBOARD_SCORE].AsInt = (int)normalLeaderboardScore;
            profile [BEST_FAST_SCORE].AsInt = (int)bestFastScore;
            profile [FAST_LEADERBOARD_SCORE].AsInt = (int)fastLeaderboardScore;
            profile [POINTS].AsInt = (int)points;
            profile [TOTAL_STARS].AsInt = (int)totalStars;
            profile [SELECTED_PLANE].AsInt = (int)planeId;
            profile [ADS_REMOVED].AsInt = (bool)adsRemoved ? 2 : 0;
            profile [GAMES_PLAYED].AsInt = (int)gamesPlayed;
            profile [ACTIONS1].AsInt = (int)(actions % SECOND_ACTIONS_MULTIPLIER);
            profile [ACTIONS2].AsInt = Mathf.FloorToInt (actions / SECOND_ACTIONS_MULTIPLIER);
            profile [YESTERDAY_GAME_DATE] = yesterdayGameDate;
            profile [SUBSEQUENT_DAYS_PLAYED].AsInt = (int)subsequentDaysPlayed;
            profile [TOTAL_SHIELDS].AsInt = (int)totalShields;
            profile [TOTAL_SPEEDS].AsInt = (int)totalSpeeds;
            int index = 0;
            foreach (int planeId in unlockedPlaneIds) {
                // Indexing by position under the key builds the array one entry at a time.
                profile [UNLOCKED_PLANES] [index].AsInt = planeId;
                index++;
            }
            return profile.ToString ();
        }

        /// <summary>
        /// The side with more actions supplies points, the last play date and the streak, and its
        /// plane unlocks are added without removing any. All other counters take the larger of the
        /// two values, ads removed stays set if either side has it, and actions becomes the
        /// maximum. For example, this side with 10 actions and 3000 points against the other with
        /// 12 actions and 2500 points ends with 2500 points and 12 actions.
        /// </summary>
        public void Join (ProfileData other) {
            if (other.actions > this.actions) {
                points.Value = other.points.Value;
                foreach (int planeId in other.unlockedPlaneIds) {
                    if (!unlockedPlaneIds.Contains(planeId)) {
                        unlockedPlaneIds.Add (planeId);
                    }
                }
                yesterdayGameDate = other.yesterdayGameDate;
                subsequentDaysPlayed.Value = (int)other.subsequentDaysPlayed;
            }
            bestNormalScore.Value = Mathf.Max(bestNormalScore.Value, other.bestNormalScore.Value);
            bestFastScore.Value = Mathf.Max (bestFastScore.Value, other.bestFastScore.Value);
            normalLeaderboardScore.Value = Mathf.Max (normalLeaderboardScore.Value, other.normalLeaderboardScore.Value);
            fastLeaderboardScore.Value = Mathf.Max (fastLeaderboardScore.Value, other.fastLeaderboardScore.Value);
            totalStars.Value = Mathf.Max (totalStars.Value, other.totalStars.Value);
            gamesPlayed.Value = Mathf.Max (gamesPlayed.Value, other.gamesPlayed.Value);
            totalShields.Value = Mathf.Max (totalShields.Value, other.totalShields.Value);
            totalSpeeds.Value = Mathf.Max (totalSpeeds.Value, other.totalSpeeds.Value);
            adsRemoved.Value = adsRemoved.Value || other.adsRemoved.Value;
            actions = System.Math.Max (actions, other.actions);
        }
    }

    public int BestNormalScore { 
        get { return (int)profileData.bestNormalScore; }
    }

    public int BestFastScore {
        get { return (int)profileData.bestFastScore; }
    }

    public int PlaneId { 
        get { return (int)profileData.planeId; }
    }

    public bool AdsRemoved { 
        get { return (bool)profileData.adsRemoved; }
    }

    /// <summary>
    /// The setter changes memory only, so callers must call Save themselves.
    /// </summary>
    public int Points {
        get { return (int)profileData.points; }
        private set { profileData.points.Value = value; }
    }

    public int TotalStars {
        get { return (int)profileData.totalStars; }
        private set { profileData.totalStars.Value = value; }
    }

    public long Actions {
        get { return profileData.actions; }
    }

    public int SubsequentDaysPlayed {
        get { return (int)profileData.subsequentDaysPlayed; }
    }

    public int GamesPlayed {
        get { return (int)profileData.gamesPlayed; }
        private set { profileData.gamesPlayed.Value = value; }
    }

    public int TotalShieldsCollected {
        get { return (int)profileData.totalShields; }
        private set { profileData.totalShields.Value = value; }
    }

    public int TotalSpeedsCollected {
        get { return (int)profileData.totalSpeeds; }
        private set { profileData.totalSpeeds.Value = value; }
    }

    /// <summary>
    /// These inspector context menu actions change points in memory and notify listeners without
    /// calling Save, so the change persists only if a later save happens.
    /// </summary>
    [ContextMenu ("Add 1000 Points")]
    void Add1000Points() {
        Points += 1000;
        DispatchChanged ();
    }

    [ContextMenu ("Add 5000 Points")]
    void Add5000Points() {
        Points += 5000;
        DispatchChanged ();
    }

    [ContextMenu ("Add 10000 Points")]
    void Add10000Points() {
        Points += 10000;
        DispatchChanged ();
    }

    /// <summary>
    /// Deletes only the main local key; the backup, the cloud save and the in-memory profile are
    /// left as they are.
    /// </summary>
    [ContextMenu ("Reset")]
    void Reset() {
        PlayerPrefs.DeleteKey (PROFILE);
        PlayerPrefs.Save ();
        DispatchChanged ();
    }

    public void DeleteCloudSave ()
    {
        cloudSave.Delete ();
    }
}
