using System;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
namespace com.pelnerix.dts {
  #region Messages
  /// <summary>
  /// Top-level save record with 33 fields: scalar values, four strings, three optional DailyDate
  /// records and eight repeated lists. The debugger attribute makes debuggers step over these
  /// members.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class GlobalSave : pb::IMessage<GlobalSave> {
    /// <summary>
    /// Shared parser whose factory makes an empty GlobalSave that parsing then fills through
    /// MergeFrom(CodedInputStream); being static and readonly, one instance serves every parse.
    /// </summary>
    private static readonly pb::MessageParser<GlobalSave> _parser = new pb::MessageParser<GlobalSave>(() => new GlobalSave());
    /// <summary>
    /// Entry point for parsing saved bytes, for example GlobalSave.Parser.ParseFrom(bytes); the
    /// result holds defaults for every field absent from the input.
    /// </summary>
    public static pb::MessageParser<GlobalSave> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 0 picks the first message type in the reflection data; nested types below use
      // NestedTypes indices 0 to 5 in their declaration order, so reordering the message
      // definitions without updating these indices would return the wrong descriptor.
      get { return global::com.pelnerix.dts.GlobalSaveReflection.Descriptor.MessageTypes[0]; }
    }

    /// <summary>
    /// Explicit IMessage implementation so code that works through the interface, such as the JSON
    /// formatter used by ToString, reaches the same static descriptor.
    /// </summary>
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every field at its default: empty strings, zero numbers, false flags and null
    /// DailyDate records; the list fields come from their initializers, so they are never null.
    /// </summary>
    public GlobalSave() {
    }

    /// <summary>
    /// Field-by-field copy used by Clone. Strings and scalars are assigned directly because strings
    /// are immutable; the eight lists are cloned so adding to the copy's list leaves the source's
    /// list untouched; the three DailyDate records are cloned only when present, so a null stays
    /// null.
    /// </summary>
    public GlobalSave(GlobalSave other) : this() {
      playerName_ = other.playerName_;
      gems_ = other.gems_;
      runCount_ = other.runCount_;
      saveDate_ = other.saveDate_;
      leadersUnlocked_ = other.leadersUnlocked_.Clone();
      compositionsUnlocked_ = other.compositionsUnlocked_.Clone();
      currentAdventure_ = other.currentAdventure_;
      adventures_ = other.adventures_.Clone();
      slotsCount_ = other.slotsCount_;
      tutorialStep_ = other.tutorialStep_;
      // Goes through the Daily setter, which accepts null; the null test on the backing field
      // avoids calling Clone on a missing record.
      Daily = other.daily_ != null ? other.Daily.Clone() : null;
      classicModeUnlocked_ = other.classicModeUnlocked_;
      language_ = other.language_;
      crowns_ = other.crowns_;
      chaptersUnlocked_ = other.chaptersUnlocked_.Clone();
      collectionEnemies_ = other.collectionEnemies_.Clone();
      timePlayed_ = other.timePlayed_;
      gemsSinceInstall_ = other.gemsSinceInstall_;
      gameVersion_ = other.gameVersion_;
      noAds_ = other.noAds_;
      collectionItems_ = other.collectionItems_.Clone();
      runEffectsUnlocked_ = other.runEffectsUnlocked_.Clone();
      starterPackBought_ = other.starterPackBought_;
      StarterPackEnd = other.starterPackEnd_ != null ? other.StarterPackEnd.Clone() : null;
      dailyHeroBought_ = other.dailyHeroBought_;
      DailyHeroEnd = other.dailyHeroEnd_ != null ? other.DailyHeroEnd.Clone() : null;
      dailyHeroType_ = other.dailyHeroType_;
      mercenaryPackBought_ = other.mercenaryPackBought_;
      persistentLeader_ = other.persistentLeader_.Clone();
      nextDailyChallengeDate_ = other.nextDailyChallengeDate_;
      musicVolume_ = other.musicVolume_;
      soundVolume_ = other.soundVolume_;
      hardcoreModeUnlocked_ = other.hardcoreModeUnlocked_;
    }

    /// <summary>
    /// Returns an independent copy through the copy constructor; Equals on the pair is true until
    /// either side changes.
    /// </summary>
    public GlobalSave Clone() {
      return new GlobalSave(this);
    }

    /// <summary>Field number for the "player_name" field.</summary>
    public const int PlayerNameFieldNumber = 1;
    /// <summary>
    /// Starts as an empty string and stays non-null because the setter rejects null; WriteTo,
    /// CalculateSize and GetHashCode call Length on it without a null check.
    /// </summary>
    private string playerName_ = "";
    public string PlayerName {
      get { return playerName_; }
      set {
        // CheckNotNull throws ArgumentNullException for null, so a caller clears the field by
        // assigning an empty string.
        playerName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "gems" field.</summary>
    public const int GemsFieldNumber = 2;
    /// <summary>
    /// Plain int with no range check; a negative value is accepted and costs ten bytes on the wire,
    /// since int32 varints are sign-extended to 64 bits.
    /// </summary>
    private int gems_;
    public int Gems {
      get { return gems_; }
      set {
        gems_ = value;
      }
    }

    /// <summary>Field number for the "run_count" field.</summary>
    public const int RunCountFieldNumber = 3;
    private int runCount_;
    public int RunCount {
      get { return runCount_; }
      set {
        runCount_ = value;
      }
    }

    /// <summary>Field number for the "save_date" field.</summary>
    public const int SaveDateFieldNumber = 4;
    /// <summary>
    /// Held as text, unlike the DailyDate fields; no format is enforced, so any string round-trips
    /// unchanged.
    /// </summary>
    private string saveDate_ = "";
    public string SaveDate {
      get { return saveDate_; }
      set {
        saveDate_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "leaders_unlocked" field.</summary>
    public const int LeadersUnlockedFieldNumber = 5;
    /// <summary>
    /// Tag 42 is field 5 with wire type 2 (5*8+2), the length-delimited form for embedded records;
    /// the codec builds each element with LeaderGenerated.Parser while reading.
    /// </summary>
    private static readonly pb::FieldCodec<global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated> _repeated_leadersUnlocked_codec
        = pb::FieldCodec.ForMessage(42, global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated.Parser);
    /// <summary>
    /// Readonly and exposed only through a getter, so callers change its contents in place; the
    /// list object itself is never replaced, which is why the copy constructor and MergeFrom work
    /// on the existing instance.
    /// </summary>
    private readonly pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated> leadersUnlocked_ = new pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated>();
    public pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated> LeadersUnlocked {
      get { return leadersUnlocked_; }
    }

    /// <summary>Field number for the "compositions_unlocked" field.</summary>
    public const int CompositionsUnlockedFieldNumber = 6;
    /// <summary>
    /// Tag 50 is field 6 with wire type 2 (6*8+2), the packed form, so WriteTo emits all the ints
    /// in one length-delimited block; MergeFrom(CodedInputStream) also accepts tag 48, the
    /// one-value-per-tag form.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_compositionsUnlocked_codec
        = pb::FieldCodec.ForInt32(50);
    private readonly pbc::RepeatedField<int> compositionsUnlocked_ = new pbc::RepeatedField<int>();
    public pbc::RepeatedField<int> CompositionsUnlocked {
      get { return compositionsUnlocked_; }
    }

    /// <summary>Field number for the "current_adventure" field.</summary>
    public const int CurrentAdventureFieldNumber = 7;
    /// <summary>
    /// Plain int; nothing in this type checks it against the contents of the Adventures list.
    /// </summary>
    private int currentAdventure_;
    public int CurrentAdventure {
      get { return currentAdventure_; }
      set {
        currentAdventure_ = value;
      }
    }

    /// <summary>Field number for the "adventures" field.</summary>
    public const int AdventuresFieldNumber = 8;
    /// <summary>
    /// Tag 66 is field 8 with wire type 2 (8*8+2); each element is a length-prefixed
    /// AdventureState.
    /// </summary>
    private static readonly pb::FieldCodec<global::com.pelnerix.dts.GlobalSave.Types.AdventureState> _repeated_adventures_codec
        = pb::FieldCodec.ForMessage(66, global::com.pelnerix.dts.GlobalSave.Types.AdventureState.Parser);
    private readonly pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.AdventureState> adventures_ = new pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.AdventureState>();
    public pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.AdventureState> Adventures {
      get { return adventures_; }
    }

    /// <summary>Field number for the "slots_count" field.</summary>
    public const int SlotsCountFieldNumber = 9;
    /// <summary>
    /// Plain int with no range check; zero is the default and is not written.
    /// </summary>
    private int slotsCount_;
    public int SlotsCount {
      get { return slotsCount_; }
      set {
        slotsCount_ = value;
      }
    }

    /// <summary>Field number for the "tutorial_step" field.</summary>
    public const int TutorialStepFieldNumber = 10;
    private int tutorialStep_;
    public int TutorialStep {
      get { return tutorialStep_; }
      set {
        tutorialStep_ = value;
      }
    }

    /// <summary>Field number for the "daily" field.</summary>
    public const int DailyFieldNumber = 11;
    /// <summary>
    /// Null means absent, so WriteTo omits it and GetHashCode skips it. A DailyDate whose fields
    /// are all zero is still written, as tag 90 followed by length 0, so null and an empty record
    /// stay distinct after a round trip.
    /// </summary>
    private global::com.pelnerix.dts.GlobalSave.Types.DailyDate daily_;
    public global::com.pelnerix.dts.GlobalSave.Types.DailyDate Daily {
      get { return daily_; }
      // Accepts null, unlike the string setters, and stores the given instance without copying it,
      // so later changes to that object show through this save.
      set {
        daily_ = value;
      }
    }

    /// <summary>Field number for the "classic_mode_unlocked" field.</summary>
    public const int ClassicModeUnlockedFieldNumber = 12;
    /// <summary>
    /// Written only when true; false is the default and reads back the same whether or not it was
    /// written.
    /// </summary>
    private bool classicModeUnlocked_;
    public bool ClassicModeUnlocked {
      get { return classicModeUnlocked_; }
      set {
        classicModeUnlocked_ = value;
      }
    }

    /// <summary>Field number for the "language" field.</summary>
    public const int LanguageFieldNumber = 13;
    /// <summary>
    /// Follows the same non-null rule as PlayerName; no format or meaning is applied to the text.
    /// </summary>
    private string language_ = "";
    public string Language {
      get { return language_; }
      set {
        language_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "crowns" field.</summary>
    public const int CrownsFieldNumber = 14;
    /// <summary>
    /// Plain int, written as a varint with a one-byte tag (14*8+0 = 112).
    /// </summary>
    private int crowns_;
    public int Crowns {
      get { return crowns_; }
      set {
        crowns_ = value;
      }
    }

    /// <summary>Field number for the "chapters_unlocked" field.</summary>
    public const int ChaptersUnlockedFieldNumber = 15;
    /// <summary>
    /// Tag 122 is field 15 with wire type 2 (15*8+2), packed; 120 (15*8+0) is the single-value
    /// form, which reading also accepts.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_chaptersUnlocked_codec
        = pb::FieldCodec.ForInt32(122);
    private readonly pbc::RepeatedField<int> chaptersUnlocked_ = new pbc::RepeatedField<int>();
    public pbc::RepeatedField<int> ChaptersUnlocked {
      get { return chaptersUnlocked_; }
    }

    /// <summary>Field number for the "collection_enemies" field.</summary>
    public const int CollectionEnemiesFieldNumber = 16;
    /// <summary>
    /// Tag 130 is field 16 with wire type 2 (16*8+2); because 130 is above 127, the codec writes it
    /// as a two-byte varint.
    /// </summary>
    private static readonly pb::FieldCodec<global::com.pelnerix.dts.GlobalSave.Types.CollectionEnemy> _repeated_collectionEnemies_codec
        = pb::FieldCodec.ForMessage(130, global::com.pelnerix.dts.GlobalSave.Types.CollectionEnemy.Parser);
    private readonly pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.CollectionEnemy> collectionEnemies_ = new pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.CollectionEnemy>();
    public pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.CollectionEnemy> CollectionEnemies {
      get { return collectionEnemies_; }
    }

    /// <summary>Field number for the "time_played" field.</summary>
    public const int TimePlayedFieldNumber = 17;
    /// <summary>
    /// From field 16 on, the tag no longer fits in one varint byte, so every write of these fields
    /// costs two tag bytes and CalculateSize adds 2 instead of 1 for them.
    /// </summary>
    private int timePlayed_;
    public int TimePlayed {
      get { return timePlayed_; }
      set {
        timePlayed_ = value;
      }
    }

    /// <summary>Field number for the "gems_since_install" field.</summary>
    public const int GemsSinceInstallFieldNumber = 18;
    /// <summary>
    /// Separate from Gems; nothing in this type updates one from the other.
    /// </summary>
    private int gemsSinceInstall_;
    public int GemsSinceInstall {
      get { return gemsSinceInstall_; }
      set {
        gemsSinceInstall_ = value;
      }
    }

    /// <summary>Field number for the "game_version" field.</summary>
    public const int GameVersionFieldNumber = 19;
    /// <summary>
    /// Stored and compared as a plain int; reading does not branch on its value, so any stored
    /// value loads the same way.
    /// </summary>
    private int gameVersion_;
    public int GameVersion {
      get { return gameVersion_; }
      set {
        gameVersion_ = value;
      }
    }

    /// <summary>Field number for the "no_ads" field.</summary>
    public const int NoAdsFieldNumber = 20;
    /// <summary>
    /// Written with tag bytes 160, 1 (field 20, wire type 0) and only when true.
    /// </summary>
    private bool noAds_;
    public bool NoAds {
      get { return noAds_; }
      set {
        noAds_ = value;
      }
    }

    /// <summary>Field number for the "collection_items" field.</summary>
    public const int CollectionItemsFieldNumber = 21;
    /// <summary>
    /// Tag 170 is field 21 with wire type 2 (21*8+2).
    /// </summary>
    private static readonly pb::FieldCodec<global::com.pelnerix.dts.GlobalSave.Types.CollectionItem> _repeated_collectionItems_codec
        = pb::FieldCodec.ForMessage(170, global::com.pelnerix.dts.GlobalSave.Types.CollectionItem.Parser);
    private readonly pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.CollectionItem> collectionItems_ = new pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.CollectionItem>();
    public pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.CollectionItem> CollectionItems {
      get { return collectionItems_; }
    }

    /// <summary>Field number for the "run_effects_unlocked" field.</summary>
    public const int RunEffectsUnlockedFieldNumber = 22;
    /// <summary>
    /// Tag 178 is field 22 with wire type 2 (22*8+2), packed; reading also accepts 176 for the
    /// single-value form.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_runEffectsUnlocked_codec
        = pb::FieldCodec.ForInt32(178);
    private readonly pbc::RepeatedField<int> runEffectsUnlocked_ = new pbc::RepeatedField<int>();
    public pbc::RepeatedField<int> RunEffectsUnlocked {
      get { return runEffectsUnlocked_; }
    }

    /// <summary>Field number for the "starter_pack_bought" field.</summary>
    public const int StarterPackBoughtFieldNumber = 23;
    /// <summary>
    /// Only true is written, as tag bytes 184, 1 plus one value byte.
    /// </summary>
    private bool starterPackBought_;
    public bool StarterPackBought {
      get { return starterPackBought_; }
      set {
        starterPackBought_ = value;
      }
    }

    /// <summary>Field number for the "starter_pack_end" field.</summary>
    public const int StarterPackEndFieldNumber = 24;
    /// <summary>
    /// Same DailyDate type and null-means-absent rule as Daily, written under field 24 with tag
    /// bytes 194, 1.
    /// </summary>
    private global::com.pelnerix.dts.GlobalSave.Types.DailyDate starterPackEnd_;
    public global::com.pelnerix.dts.GlobalSave.Types.DailyDate StarterPackEnd {
      get { return starterPackEnd_; }
      set {
        starterPackEnd_ = value;
      }
    }

    /// <summary>Field number for the "daily_hero_bought" field.</summary>
    public const int DailyHeroBoughtFieldNumber = 25;
    /// <summary>
    /// Written only when true, as tag bytes 200, 1 (field 25, wire type 0).
    /// </summary>
    private bool dailyHeroBought_;
    public bool DailyHeroBought {
      get { return dailyHeroBought_; }
      set {
        dailyHeroBought_ = value;
      }
    }

    /// <summary>Field number for the "daily_hero_end" field.</summary>
    public const int DailyHeroEndFieldNumber = 26;
    /// <summary>
    /// Same pattern under field 26, with tag bytes 210, 1.
    /// </summary>
    private global::com.pelnerix.dts.GlobalSave.Types.DailyDate dailyHeroEnd_;
    public global::com.pelnerix.dts.GlobalSave.Types.DailyDate DailyHeroEnd {
      get { return dailyHeroEnd_; }
      set {
        dailyHeroEnd_ = value;
      }
    }

    /// <summary>Field number for the "daily_hero_type" field.</summary>
    public const int DailyHeroTypeFieldNumber = 27;
    /// <summary>
    /// Plain int; nothing in this type ties it to DailyHeroBought or DailyHeroEnd.
    /// </summary>
    private int dailyHeroType_;
    public int DailyHeroType {
      get { return dailyHeroType_; }
      set {
        dailyHeroType_ = value;
      }
    }

    /// <summary>Field number for the "mercenary_pack_bought" field.</summary>
    public const int MercenaryPackBoughtFieldNumber = 28;
    /// <summary>
    /// Written only when true, as tag bytes 224, 1 (field 28, wire type 0).
    /// </summary>
    private bool mercenaryPackBought_;
    public bool MercenaryPackBought {
      get { return mercenaryPackBought_; }
      set {
        mercenaryPackBought_ = value;
      }
    }

    /// <summary>Field number for the "persistent_leader" field.</summary>
    public const int PersistentLeaderFieldNumber = 29;
    /// <summary>
    /// Tag 234 is field 29 with wire type 2 (29*8+2); it shares the LeaderGenerated element type
    /// and parser with LeadersUnlocked but is a separate list under its own field number.
    /// </summary>
    private static readonly pb::FieldCodec<global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated> _repeated_persistentLeader_codec
        = pb::FieldCodec.ForMessage(234, global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated.Parser);
    private readonly pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated> persistentLeader_ = new pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated>();
    public pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.LeaderGenerated> PersistentLeader {
      get { return persistentLeader_; }
    }

    /// <summary>Field number for the "next_daily_challenge_date" field.</summary>
    public const int NextDailyChallengeDateFieldNumber = 30;
    /// <summary>
    /// Text with the same non-null rule as PlayerName; no date parsing happens here.
    /// </summary>
    private string nextDailyChallengeDate_ = "";
    public string NextDailyChallengeDate {
      get { return nextDailyChallengeDate_; }
      set {
        nextDailyChallengeDate_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "music_volume" field.</summary>
    public const int MusicVolumeFieldNumber = 31;
    /// <summary>
    /// Plain int with no range check; tag bytes 248, 1 come from 31*8+0 = 248.
    /// </summary>
    private int musicVolume_;
    public int MusicVolume {
      get { return musicVolume_; }
      set {
        musicVolume_ = value;
      }
    }

    /// <summary>Field number for the "sound_volume" field.</summary>
    public const int SoundVolumeFieldNumber = 32;
    /// <summary>
    /// Field 32's tag is 32*8+0 = 256, which needs two varint bytes: 256 &amp; 127 = 0 plus the
    /// continuation bit gives 128, then 256 &gt;&gt; 7 = 2, hence WriteRawTag(128, 2) and case 256
    /// when reading.
    /// </summary>
    private int soundVolume_;
    public int SoundVolume {
      get { return soundVolume_; }
      set {
        soundVolume_ = value;
      }
    }

    /// <summary>Field number for the "hardcore_mode_unlocked" field.</summary>
    public const int HardcoreModeUnlockedFieldNumber = 33;
    /// <summary>
    /// Field 33 gives tag 264: 264 &amp; 127 = 8, plus 128 for continuation is 136, and 264
    /// &gt;&gt; 7 = 2, so it is written as bytes 136, 2.
    /// </summary>
    private bool hardcoreModeUnlocked_;
    public bool HardcoreModeUnlocked {
      get { return hardcoreModeUnlocked_; }
      set {
        hardcoreModeUnlocked_ = value;
      }
    }

    /// <summary>
    /// Routes through the typed overload; the as cast yields null for any other type, which that
    /// overload treats as unequal.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as GlobalSave);
    }

    /// <summary>
    /// Value equality over all 33 fields: strings by content, lists element by element in order,
    /// DailyDate records through object.Equals so two nulls match while null against an all-zero
    /// record does not. Order matters, so the same leaders listed in a different order compare
    /// unequal.
    /// </summary>
    public bool Equals(GlobalSave other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Shortcut for the same instance, which skips the field-by-field walk.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (PlayerName != other.PlayerName) return false;
      if (Gems != other.Gems) return false;
      if (RunCount != other.RunCount) return false;
      if (SaveDate != other.SaveDate) return false;
      // RepeatedField.Equals compares counts and then each element pair in order, so it recurses
      // into LeaderGenerated.Equals.
      if(!leadersUnlocked_.Equals(other.leadersUnlocked_)) return false;
      if(!compositionsUnlocked_.Equals(other.compositionsUnlocked_)) return false;
      if (CurrentAdventure != other.CurrentAdventure) return false;
      if(!adventures_.Equals(other.adventures_)) return false;
      if (SlotsCount != other.SlotsCount) return false;
      if (TutorialStep != other.TutorialStep) return false;
      // object.Equals handles null on either side before calling DailyDate.Equals.
      if (!object.Equals(Daily, other.Daily)) return false;
      if (ClassicModeUnlocked != other.ClassicModeUnlocked) return false;
      if (Language != other.Language) return false;
      if (Crowns != other.Crowns) return false;
      if(!chaptersUnlocked_.Equals(other.chaptersUnlocked_)) return false;
      if(!collectionEnemies_.Equals(other.collectionEnemies_)) return false;
      if (TimePlayed != other.TimePlayed) return false;
      if (GemsSinceInstall != other.GemsSinceInstall) return false;
      if (GameVersion != other.GameVersion) return false;
      if (NoAds != other.NoAds) return false;
      if(!collectionItems_.Equals(other.collectionItems_)) return false;
      if(!runEffectsUnlocked_.Equals(other.runEffectsUnlocked_)) return false;
      if (StarterPackBought != other.StarterPackBought) return false;
      if (!object.Equals(StarterPackEnd, other.StarterPackEnd)) return false;
      if (DailyHeroBought != other.DailyHeroBought) return false;
      if (!object.Equals(DailyHeroEnd, other.DailyHeroEnd)) return false;
      if (DailyHeroType != other.DailyHeroType) return false;
      if (MercenaryPackBought != other.MercenaryPackBought) return false;
      if(!persistentLeader_.Equals(other.persistentLeader_)) return false;
      if (NextDailyChallengeDate != other.NextDailyChallengeDate) return false;
      if (MusicVolume != other.MusicVolume) return false;
      if (SoundVolume != other.SoundVolume) return false;
      if (HardcoreModeUnlocked != other.HardcoreModeUnlocked) return false;
      return true;
    }

    /// <summary>
    /// Starts from 1 and XORs in the hash of each field that is not at its default, matching
    /// Equals: a field left at 0, false or empty contributes nothing, so records that compare equal
    /// hash alike. The hash changes whenever a field changes, so a record should not be mutated
    /// while it is a key in a hashed collection.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (PlayerName.Length != 0) hash ^= PlayerName.GetHashCode();
      if (Gems != 0) hash ^= Gems.GetHashCode();
      if (RunCount != 0) hash ^= RunCount.GetHashCode();
      if (SaveDate.Length != 0) hash ^= SaveDate.GetHashCode();
      // Lists are hashed without a default check; their hash comes from their elements.
      hash ^= leadersUnlocked_.GetHashCode();
      hash ^= compositionsUnlocked_.GetHashCode();
      if (CurrentAdventure != 0) hash ^= CurrentAdventure.GetHashCode();
      hash ^= adventures_.GetHashCode();
      if (SlotsCount != 0) hash ^= SlotsCount.GetHashCode();
      if (TutorialStep != 0) hash ^= TutorialStep.GetHashCode();
      // Tested on the backing field, then hashed through the property, which returns the same
      // object.
      if (daily_ != null) hash ^= Daily.GetHashCode();
      if (ClassicModeUnlocked != false) hash ^= ClassicModeUnlocked.GetHashCode();
      if (Language.Length != 0) hash ^= Language.GetHashCode();
      if (Crowns != 0) hash ^= Crowns.GetHashCode();
      hash ^= chaptersUnlocked_.GetHashCode();
      hash ^= collectionEnemies_.GetHashCode();
      if (TimePlayed != 0) hash ^= TimePlayed.GetHashCode();
      if (GemsSinceInstall != 0) hash ^= GemsSinceInstall.GetHashCode();
      if (GameVersion != 0) hash ^= GameVersion.GetHashCode();
      if (NoAds != false) hash ^= NoAds.GetHashCode();
      hash ^= collectionItems_.GetHashCode();
      hash ^= runEffectsUnlocked_.GetHashCode();
      if (StarterPackBought != false) hash ^= StarterPackBought.GetHashCode();
      if (starterPackEnd_ != null) hash ^= StarterPackEnd.GetHashCode();
      if (DailyHeroBought != false) hash ^= DailyHeroBought.GetHashCode();
      if (dailyHeroEnd_ != null) hash ^= DailyHeroEnd.GetHashCode();
      if (DailyHeroType != 0) hash ^= DailyHeroType.GetHashCode();
      if (MercenaryPackBought != false) hash ^= MercenaryPackBought.GetHashCode();
      hash ^= persistentLeader_.GetHashCode();
      if (NextDailyChallengeDate.Length != 0) hash ^= NextDailyChallengeDate.GetHashCode();
      if (MusicVolume != 0) hash ^= MusicVolume.GetHashCode();
      if (SoundVolume != 0) hash ^= SoundVolume.GetHashCode();
      if (HardcoreModeUnlocked != false) hash ^= HardcoreModeUnlocked.GetHashCode();
      return hash;
    }

    /// <summary>
    /// Renders the record as JSON through the library's diagnostic formatter, meant for logs and
    /// debugging rather than for saving.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Emits fields in field-number order, each as a raw tag followed by its value, and skips any
    /// scalar at its default, an empty string, a null DailyDate or an empty list. The bytes written
    /// must total exactly what CalculateSize returns, since length prefixes are taken from that
    /// figure, so a new field needs matching changes in both methods.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (PlayerName.Length != 0) {
        // Tag 10 is field 1 with wire type 2 (1*8+2), a length-prefixed UTF-8 string.
        output.WriteRawTag(10);
        output.WriteString(PlayerName);
      }
      if (Gems != 0) {
        // Tag 16 is field 2 with wire type 0 (2*8+0), a varint.
        output.WriteRawTag(16);
        output.WriteInt32(Gems);
      }
      if (RunCount != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(RunCount);
      }
      if (SaveDate.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(SaveDate);
      }
      // The codec writes nothing for an empty list, otherwise one tag-prefixed embedded record per
      // element.
      leadersUnlocked_.WriteTo(output, _repeated_leadersUnlocked_codec);
      // Packed: one tag 50, one byte length, then all values as varints back to back; for [1, 2,
      // 300] that is tag 50, length 4 (1 + 1 + 2 bytes), then the three varints.
      compositionsUnlocked_.WriteTo(output, _repeated_compositionsUnlocked_codec);
      if (CurrentAdventure != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(CurrentAdventure);
      }
      adventures_.WriteTo(output, _repeated_adventures_codec);
      if (SlotsCount != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(SlotsCount);
      }
      if (TutorialStep != 0) {
        output.WriteRawTag(80);
        output.WriteInt32(TutorialStep);
      }
      // Tests the reference, not the contents, so an all-zero DailyDate is still written as tag 90
      // and a zero length.
      if (daily_ != null) {
        output.WriteRawTag(90);
        output.WriteMessage(Daily);
      }
      if (ClassicModeUnlocked != false) {
        // Tag 96 is field 12 with wire type 0; the value is always written as 1 here because false
        // was filtered out above.
        output.WriteRawTag(96);
        output.WriteBool(ClassicModeUnlocked);
      }
      if (Language.Length != 0) {
        output.WriteRawTag(106);
        output.WriteString(Language);
      }
      if (Crowns != 0) {
        output.WriteRawTag(112);
        output.WriteInt32(Crowns);
      }
      // Packed like CompositionsUnlocked, under tag 122.
      chaptersUnlocked_.WriteTo(output, _repeated_chaptersUnlocked_codec);
      collectionEnemies_.WriteTo(output, _repeated_collectionEnemies_codec);
      if (TimePlayed != 0) {
        // Tag 136 for field 17 (17*8+0) exceeds 127, so its varint form is two bytes: 136 & 127 =
        // 8 plus the continuation bit is 136, then 136 >> 7 = 1.
        output.WriteRawTag(136, 1);
        output.WriteInt32(TimePlayed);
      }
      if (GemsSinceInstall != 0) {
        output.WriteRawTag(144, 1);
        output.WriteInt32(GemsSinceInstall);
      }
      if (GameVersion != 0) {
        output.WriteRawTag(152, 1);
        output.WriteInt32(GameVersion);
      }
      if (NoAds != false) {
        output.WriteRawTag(160, 1);
        output.WriteBool(NoAds);
      }
      // One tag-prefixed CollectionItem record per element under tag 170, or nothing when the list
      // is empty.
      collectionItems_.WriteTo(output, _repeated_collectionItems_codec);
      runEffectsUnlocked_.WriteTo(output, _repeated_runEffectsUnlocked_codec);
      if (StarterPackBought != false) {
        output.WriteRawTag(184, 1);
        output.WriteBool(StarterPackBought);
      }
      if (starterPackEnd_ != null) {
        // Field 24 with wire type 2 is 24*8+2 = 194, written as bytes 194, 1 (194 & 127 = 66 plus
        // 128, then 194 >> 7 = 1).
        output.WriteRawTag(194, 1);
        output.WriteMessage(StarterPackEnd);
      }
      if (DailyHeroBought != false) {
        output.WriteRawTag(200, 1);
        output.WriteBool(DailyHeroBought);
      }
      if (dailyHeroEnd_ != null) {
        output.WriteRawTag(210, 1);
        output.WriteMessage(DailyHeroEnd);
      }
      if (DailyHeroType != 0) {
        output.WriteRawTag(216, 1);
        output.WriteInt32(DailyHeroType);
      }
      if (MercenaryPackBought != false) {
        output.WriteRawTag(224, 1);
        output.WriteBool(MercenaryPackBought);
      }
      // Written after the purchase flags to keep field-number order (29 follows 28).
      persistentLeader_.WriteTo(output, _repeated_persistentLeader_codec);
      if (NextDailyChallengeDate.Length != 0) {
        output.WriteRawTag(242, 1);
        output.WriteString(NextDailyChallengeDate);
      }
      if (MusicVolume != 0) {
        output.WriteRawTag(248, 1);
        output.WriteInt32(MusicVolume);
      }
      if (SoundVolume != 0) {
        // Field 32 in its two-byte tag form; see the note on the field.
        output.WriteRawTag(128, 2);
        output.WriteInt32(SoundVolume);
      }
      if (HardcoreModeUnlocked != false) {
        output.WriteRawTag(136, 2);
        output.WriteBool(HardcoreModeUnlocked);
      }
    }

    /// <summary>
    /// Must equal what WriteTo emits, using the same default checks: tag bytes (1 for fields 1 to
    /// 15, 2 for 16 to 33) plus the value size. For example a PlayerName of "abc" costs 1 tag byte
    /// + 1 length byte + 3 bytes = 5, and Gems = 300 costs 1 + 2 = 3, since 300 needs two 7-bit
    /// groups.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (PlayerName.Length != 0) {
        // ComputeStringSize counts the UTF-8 byte length plus its varint length prefix, so a
        // non-ASCII character costs more than one byte.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PlayerName);
      }
      if (Gems != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Gems);
      }
      if (RunCount != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RunCount);
      }
      if (SaveDate.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SaveDate);
      }
      // The codec includes each element's tag and length prefix, or the single packed header for
      // int lists, and gives 0 for an empty list.
      size += leadersUnlocked_.CalculateSize(_repeated_leadersUnlocked_codec);
      size += compositionsUnlocked_.CalculateSize(_repeated_compositionsUnlocked_codec);
      if (CurrentAdventure != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(CurrentAdventure);
      }
      size += adventures_.CalculateSize(_repeated_adventures_codec);
      if (SlotsCount != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(SlotsCount);
      }
      if (TutorialStep != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(TutorialStep);
      }
      if (daily_ != null) {
        // ComputeMessageSize is the nested CalculateSize plus its length prefix; for an all-zero
        // DailyDate that is 0 + 1, giving 2 with the tag.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Daily);
      }
      if (ClassicModeUnlocked != false) {
        // One tag byte plus one byte for the value true.
        size += 1 + 1;
      }
      if (Language.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Language);
      }
      if (Crowns != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Crowns);
      }
      size += chaptersUnlocked_.CalculateSize(_repeated_chaptersUnlocked_codec);
      size += collectionEnemies_.CalculateSize(_repeated_collectionEnemies_codec);
      if (TimePlayed != 0) {
        // Two tag bytes from field 17 on, matching WriteRawTag(136, 1) in WriteTo.
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(TimePlayed);
      }
      if (GemsSinceInstall != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(GemsSinceInstall);
      }
      if (GameVersion != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(GameVersion);
      }
      if (NoAds != false) {
        size += 2 + 1;
      }
      size += collectionItems_.CalculateSize(_repeated_collectionItems_codec);
      size += runEffectsUnlocked_.CalculateSize(_repeated_runEffectsUnlocked_codec);
      if (StarterPackBought != false) {
        size += 2 + 1;
      }
      if (starterPackEnd_ != null) {
        // Two tag bytes for field 24 plus the nested size and its length prefix.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(StarterPackEnd);
      }
      if (DailyHeroBought != false) {
        size += 2 + 1;
      }
      if (dailyHeroEnd_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DailyHeroEnd);
      }
      if (DailyHeroType != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(DailyHeroType);
      }
      if (MercenaryPackBought != false) {
        size += 2 + 1;
      }
      // Same element type as LeadersUnlocked, but each element is counted with the two-byte tag
      // 234.
      size += persistentLeader_.CalculateSize(_repeated_persistentLeader_codec);
      if (NextDailyChallengeDate.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(NextDailyChallengeDate);
      }
      if (MusicVolume != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(MusicVolume);
      }
      if (SoundVolume != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(SoundVolume);
      }
      if (HardcoreModeUnlocked != false) {
        size += 2 + 1;
      }
      return size;
    }

    /// <summary>
    /// Overlays another record onto this one: scalars and strings are taken only when the source
    /// holds a non-default value, lists are appended, and DailyDate records are merged field by
    /// field. A merge therefore cannot reset a value to 0, false or empty, and merging the same
    /// record twice doubles every list.
    /// </summary>
    public void MergeFrom(GlobalSave other) {
      // A null source is a no-op rather than an error.
      if (other == null) {
        return;
      }
      if (other.PlayerName.Length != 0) {
        PlayerName = other.PlayerName;
      }
      if (other.Gems != 0) {
        Gems = other.Gems;
      }
      if (other.RunCount != 0) {
        RunCount = other.RunCount;
      }
      if (other.SaveDate.Length != 0) {
        SaveDate = other.SaveDate;
      }
      // Appends the source's elements after the current ones with no duplicate check, so merging
      // twice leaves each entry twice.
      leadersUnlocked_.Add(other.leadersUnlocked_);
      compositionsUnlocked_.Add(other.compositionsUnlocked_);
      if (other.CurrentAdventure != 0) {
        CurrentAdventure = other.CurrentAdventure;
      }
      adventures_.Add(other.adventures_);
      if (other.SlotsCount != 0) {
        SlotsCount = other.SlotsCount;
      }
      if (other.TutorialStep != 0) {
        TutorialStep = other.TutorialStep;
      }
      // When this side lacks the record, an empty one is created first so only the source's
      // non-zero fields are copied in; when both have one, zero fields in the source keep this
      // side's values. For example, Hour 5 here and Hour 0, Minute 30 in the source yield Hour 5,
      // Minute 30.
      if (other.daily_ != null) {
        if (daily_ == null) {
          daily_ = new global::com.pelnerix.dts.GlobalSave.Types.DailyDate();
        }
        Daily.MergeFrom(other.Daily);
      }
      if (other.ClassicModeUnlocked != false) {
        ClassicModeUnlocked = other.ClassicModeUnlocked;
      }
      if (other.Language.Length != 0) {
        Language = other.Language;
      }
      if (other.Crowns != 0) {
        Crowns = other.Crowns;
      }
      // Appended like the other lists, so a chapter number present on both sides appears twice.
      chaptersUnlocked_.Add(other.chaptersUnlocked_);
      collectionEnemies_.Add(other.collectionEnemies_);
      if (other.TimePlayed != 0) {
        TimePlayed = other.TimePlayed;
      }
      if (other.GemsSinceInstall != 0) {
        GemsSinceInstall = other.GemsSinceInstall;
      }
      if (other.GameVersion != 0) {
        GameVersion = other.GameVersion;
      }
      if (other.NoAds != false) {
        NoAds = other.NoAds;
      }
      collectionItems_.Add(other.collectionItems_);
      runEffectsUnlocked_.Add(other.runEffectsUnlocked_);
      if (other.StarterPackBought != false) {
        StarterPackBought = other.StarterPackBought;
      }
      // Same create-then-merge handling as Daily.
      if (other.starterPackEnd_ != null) {
        if (starterPackEnd_ == null) {
          starterPackEnd_ = new global::com.pelnerix.dts.GlobalSave.Types.DailyDate();
        }
        StarterPackEnd.MergeFrom(other.StarterPackEnd);
      }
      if (other.DailyHeroBought != false) {
        DailyHeroBought = other.DailyHeroBought;
      }
      if (other.dailyHeroEnd_ != null) {
        if (dailyHeroEnd_ == null) {
          dailyHeroEnd_ = new global::com.pelnerix.dts.GlobalSave.Types.DailyDate();
        }
        DailyHeroEnd.MergeFrom(other.DailyHeroEnd);
      }
      if (other.DailyHeroType != 0) {
        DailyHeroType = other.DailyHeroType;
      }
      if (other.MercenaryPackBought != false) {
        MercenaryPackBought = other.MercenaryPackBought;
      }
      // Appended to, not replaced, so an existing entry in this list is kept.
      persistentLeader_.Add(other.persistentLeader_);
      if (other.NextDailyChallengeDate.Length != 0) {
        NextDailyChallengeDate = other.NextDailyChallengeDate;
      }
      if (other.MusicVolume != 0) {
        MusicVolume = other.MusicVolume;
      }
      if (other.SoundVolume != 0) {
        SoundVolume = other.SoundVolume;
      }
      if (other.HardcoreModeUnlocked != false) {
        HardcoreModeUnlocked = other.HardcoreModeUnlocked;
      }
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of the input or of the current length limit,
    /// and applies each field as it arrives: a repeated scalar tag leaves the last value, a
    /// repeated record tag merges into the same instance, and list tags append. Fields already set
    /// on this object keep their values unless the input carries them.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // Unrecognized tags are skipped and their data dropped, so saving the record again loses
          // them. A known field number with an unexpected wire type lands here too: field 2 sent
          // as tag 18 (2*8+2) is skipped rather than read as Gems.
          default:
            input.SkipLastField();
            break;
          case 10: {
            PlayerName = input.ReadString();
            break;
          }
          case 16: {
            Gems = input.ReadInt32();
            break;
          }
          case 24: {
            RunCount = input.ReadInt32();
            break;
          }
          case 34: {
            SaveDate = input.ReadString();
            break;
          }
          case 42: {
            leadersUnlocked_.AddEntriesFrom(input, _repeated_leadersUnlocked_codec);
            break;
          }
          // 48 is field 6 as single varints (6*8+0) and 50 the packed block; the codec handles
          // both, so input written either way loads into the same list.
          case 48:
          case 50: {
            compositionsUnlocked_.AddEntriesFrom(input, _repeated_compositionsUnlocked_codec);
            break;
          }
          case 56: {
            CurrentAdventure = input.ReadInt32();
            break;
          }
          case 66: {
            adventures_.AddEntriesFrom(input, _repeated_adventures_codec);
            break;
          }
          case 72: {
            SlotsCount = input.ReadInt32();
            break;
          }
          case 80: {
            TutorialStep = input.ReadInt32();
            break;
          }
          case 90: {
            // Reuses an existing instance, so a second tag 90 merges into the first record instead
            // of replacing it.
            if (daily_ == null) {
              daily_ = new global::com.pelnerix.dts.GlobalSave.Types.DailyDate();
            }
            input.ReadMessage(daily_);
            break;
          }
          case 96: {
            ClassicModeUnlocked = input.ReadBool();
            break;
          }
          case 106: {
            Language = input.ReadString();
            break;
          }
          case 112: {
            Crowns = input.ReadInt32();
            break;
          }
          case 122:
          // The packed (122) and single-value (120) forms of field 15 both land in the same list.
          case 120: {
            chaptersUnlocked_.AddEntriesFrom(input, _repeated_chaptersUnlocked_codec);
            break;
          }
          case 130: {
            collectionEnemies_.AddEntriesFrom(input, _repeated_collectionEnemies_codec);
            break;
          }
          // Case labels hold the decoded tag value, not the wire bytes: 136 here is the two bytes
          // 136, 1 written by WriteTo.
          case 136: {
            TimePlayed = input.ReadInt32();
            break;
          }
          case 144: {
            GemsSinceInstall = input.ReadInt32();
            break;
          }
          case 152: {
            GameVersion = input.ReadInt32();
            break;
          }
          case 160: {
            NoAds = input.ReadBool();
            break;
          }
          case 170: {
            collectionItems_.AddEntriesFrom(input, _repeated_collectionItems_codec);
            break;
          }
          case 178:
          case 176: {
            runEffectsUnlocked_.AddEntriesFrom(input, _repeated_runEffectsUnlocked_codec);
            break;
          }
          case 184: {
            StarterPackBought = input.ReadBool();
            break;
          }
          case 194: {
            // Same create-if-null step as Daily, so repeated tag 194 input merges into one record.
            if (starterPackEnd_ == null) {
              starterPackEnd_ = new global::com.pelnerix.dts.GlobalSave.Types.DailyDate();
            }
            input.ReadMessage(starterPackEnd_);
            break;
          }
          case 200: {
            DailyHeroBought = input.ReadBool();
            break;
          }
          case 210: {
            if (dailyHeroEnd_ == null) {
              dailyHeroEnd_ = new global::com.pelnerix.dts.GlobalSave.Types.DailyDate();
            }
            input.ReadMessage(dailyHeroEnd_);
            break;
          }
          case 216: {
            DailyHeroType = input.ReadInt32();
            break;
          }
          case 224: {
            MercenaryPackBought = input.ReadBool();
            break;
          }
          case 234: {
            persistentLeader_.AddEntriesFrom(input, _repeated_persistentLeader_codec);
            break;
          }
          case 242: {
            NextDailyChallengeDate = input.ReadString();
            break;
          }
          case 248: {
            MusicVolume = input.ReadInt32();
            break;
          }
          // 256 is the decoded value of the bytes 128, 2.
          case 256: {
            SoundVolume = input.ReadInt32();
            break;
          }
          // 264 is the decoded value of the bytes 136, 2.
          case 264: {
            HardcoreModeUnlocked = input.ReadBool();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the GlobalSave message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static class Types {
      /// <summary>
      /// One leader entry, used as the element type of both LeadersUnlocked and PersistentLeader;
      /// nine scalar fields follow the same default-skipping wire rules as GlobalSave, two of them
      /// floats stored as fixed four-byte values.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed class LeaderGenerated : pb::IMessage<LeaderGenerated> {
        private static readonly pb::MessageParser<LeaderGenerated> _parser = new pb::MessageParser<LeaderGenerated>(() => new LeaderGenerated());
        public static pb::MessageParser<LeaderGenerated> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          // NestedTypes[0] is this type's position among GlobalSave's nested messages in the
          // reflection data.
          get { return global::com.pelnerix.dts.GlobalSave.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public LeaderGenerated() {
        }

        /// <summary>
        /// Every field is a value or an immutable string, so plain assignment gives an independent
        /// copy.
        /// </summary>
        public LeaderGenerated(LeaderGenerated other) : this() {
          type_ = other.type_;
          lifeMax_ = other.lifeMax_;
          life_ = other.life_;
          attack_ = other.attack_;
          level_ = other.level_;
          xp_ = other.xp_;
          name_ = other.name_;
          capacity_ = other.capacity_;
          heroClass_ = other.heroClass_;
        }

        public LeaderGenerated Clone() {
          return new LeaderGenerated(this);
        }

        /// <summary>Field number for the "type" field.</summary>
        public const int TypeFieldNumber = 1;
        private int type_;
        public int Type {
          get { return type_; }
          set {
            type_ = value;
          }
        }

        /// <summary>Field number for the "life_max" field.</summary>
        public const int LifeMaxFieldNumber = 2;
        /// <summary>
        /// Sent as fixed32: always four bytes whatever the value, unlike the int varints.
        /// </summary>
        private float lifeMax_;
        public float LifeMax {
          get { return lifeMax_; }
          set {
            lifeMax_ = value;
          }
        }

        /// <summary>Field number for the "life" field.</summary>
        public const int LifeFieldNumber = 3;
        private float life_;
        public float Life {
          get { return life_; }
          set {
            life_ = value;
          }
        }

        /// <summary>Field number for the "attack" field.</summary>
        public const int AttackFieldNumber = 4;
        private int attack_;
        public int Attack {
          get { return attack_; }
          set {
            attack_ = value;
          }
        }

        /// <summary>Field number for the "level" field.</summary>
        public const int LevelFieldNumber = 5;
        private int level_;
        public int Level {
          get { return level_; }
          set {
            level_ = value;
          }
        }

        /// <summary>Field number for the "xp" field.</summary>
        public const int XpFieldNumber = 6;
        private int xp_;
        public int Xp {
          get { return xp_; }
          set {
            xp_ = value;
          }
        }

        /// <summary>Field number for the "name" field.</summary>
        public const int NameFieldNumber = 7;
        /// <summary>
        /// Never null; the setter rejects null, matching GlobalSave's string fields.
        /// </summary>
        private string name_ = "";
        public string Name {
          get { return name_; }
          set {
            name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "capacity" field.</summary>
        public const int CapacityFieldNumber = 8;
        private int capacity_;
        public int Capacity {
          get { return capacity_; }
          set {
            capacity_ = value;
          }
        }

        /// <summary>Field number for the "hero_class" field.</summary>
        public const int HeroClassFieldNumber = 9;
        private int heroClass_;
        public int HeroClass {
          get { return heroClass_; }
          set {
            heroClass_ = value;
          }
        }

        public override bool Equals(object other) {
          return Equals(other as LeaderGenerated);
        }

        /// <summary>
        /// Floats are compared with !=, so a NaN in LifeMax or Life makes two distinct instances
        /// unequal even when every other field matches, while 0.0 and -0.0 compare equal.
        /// </summary>
        public bool Equals(LeaderGenerated other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Type != other.Type) return false;
          if (LifeMax != other.LifeMax) return false;
          if (Life != other.Life) return false;
          if (Attack != other.Attack) return false;
          if (Level != other.Level) return false;
          if (Xp != other.Xp) return false;
          if (Name != other.Name) return false;
          if (Capacity != other.Capacity) return false;
          if (HeroClass != other.HeroClass) return false;
          return true;
        }

        /// <summary>
        /// Same XOR-from-1 scheme as GlobalSave, skipping fields at their default.
        /// </summary>
        public override int GetHashCode() {
          int hash = 1;
          if (Type != 0) hash ^= Type.GetHashCode();
          // -0.0 compares equal to 0F and so contributes nothing, consistent with Equals.
          if (LifeMax != 0F) hash ^= LifeMax.GetHashCode();
          if (Life != 0F) hash ^= Life.GetHashCode();
          if (Attack != 0) hash ^= Attack.GetHashCode();
          if (Level != 0) hash ^= Level.GetHashCode();
          if (Xp != 0) hash ^= Xp.GetHashCode();
          if (Name.Length != 0) hash ^= Name.GetHashCode();
          if (Capacity != 0) hash ^= Capacity.GetHashCode();
          if (HeroClass != 0) hash ^= HeroClass.GetHashCode();
          return hash;
        }

        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(pb::CodedOutputStream output) {
          if (Type != 0) {
            output.WriteRawTag(8);
            output.WriteInt32(Type);
          }
          // Tag 21 is field 2 with wire type 5 (2*8+5), the fixed 32-bit form; -0.0 equals 0F and
          // is not written, so it reads back as +0.0.
          if (LifeMax != 0F) {
            output.WriteRawTag(21);
            output.WriteFloat(LifeMax);
          }
          if (Life != 0F) {
            output.WriteRawTag(29);
            output.WriteFloat(Life);
          }
          if (Attack != 0) {
            output.WriteRawTag(32);
            output.WriteInt32(Attack);
          }
          if (Level != 0) {
            output.WriteRawTag(40);
            output.WriteInt32(Level);
          }
          if (Xp != 0) {
            output.WriteRawTag(48);
            output.WriteInt32(Xp);
          }
          if (Name.Length != 0) {
            output.WriteRawTag(58);
            output.WriteString(Name);
          }
          if (Capacity != 0) {
            output.WriteRawTag(64);
            output.WriteInt32(Capacity);
          }
          if (HeroClass != 0) {
            output.WriteRawTag(72);
            output.WriteInt32(HeroClass);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (Type != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Type);
          }
          if (LifeMax != 0F) {
            // One tag byte plus the four fixed bytes of a float, whatever its value.
            size += 1 + 4;
          }
          if (Life != 0F) {
            size += 1 + 4;
          }
          if (Attack != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Attack);
          }
          if (Level != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Level);
          }
          if (Xp != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Xp);
          }
          if (Name.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
          }
          if (Capacity != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Capacity);
          }
          if (HeroClass != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(HeroClass);
          }
          return size;
        }

        /// <summary>
        /// Same overlay rule as GlobalSave.MergeFrom: only non-default values from the source
        /// replace this record's.
        /// </summary>
        public void MergeFrom(LeaderGenerated other) {
          if (other == null) {
            return;
          }
          if (other.Type != 0) {
            Type = other.Type;
          }
          if (other.LifeMax != 0F) {
            LifeMax = other.LifeMax;
          }
          if (other.Life != 0F) {
            Life = other.Life;
          }
          if (other.Attack != 0) {
            Attack = other.Attack;
          }
          if (other.Level != 0) {
            Level = other.Level;
          }
          if (other.Xp != 0) {
            Xp = other.Xp;
          }
          if (other.Name.Length != 0) {
            Name = other.Name;
          }
          if (other.Capacity != 0) {
            Capacity = other.Capacity;
          }
          if (other.HeroClass != 0) {
            HeroClass = other.HeroClass;
          }
        }

        /// <summary>
        /// Tags 21 and 29 are read as floats; a float field sent with another wire type, such as
        /// field 2 as varint tag 16, falls to the default branch and is skipped.
        /// </summary>
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 8: {
                Type = input.ReadInt32();
                break;
              }
              case 21: {
                LifeMax = input.ReadFloat();
                break;
              }
              case 29: {
                Life = input.ReadFloat();
                break;
              }
              case 32: {
                Attack = input.ReadInt32();
                break;
              }
              case 40: {
                Level = input.ReadInt32();
                break;
              }
              case 48: {
                Xp = input.ReadInt32();
                break;
              }
              case 58: {
                Name = input.ReadString();
                break;
              }
              case 64: {
                Capacity = input.ReadInt32();
                break;
              }
              case 72: {
                HeroClass = input.ReadInt32();
                break;
              }
            }
          }
        }
      }

      /// <summary>
      /// A level index plus a list of AchievementState entries; field numbers jump from 1 to 8, so
      /// the list's tag is 66 (8*8+2), the same number GlobalSave uses for its own Adventures list.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed class AdventureState : pb::IMessage<AdventureState> {
        private static readonly pb::MessageParser<AdventureState> _parser = new pb::MessageParser<AdventureState>(() => new AdventureState());
        public static pb::MessageParser<AdventureState> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          // NestedTypes[1], the second nested message in declaration order.
          get { return global::com.pelnerix.dts.GlobalSave.Descriptor.NestedTypes[1]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public AdventureState() {
        }

        /// <summary>
        /// Clones the achievements list so the copy can be changed without touching the source.
        /// </summary>
        public AdventureState(AdventureState other) : this() {
          levelIndex_ = other.levelIndex_;
          achievements_ = other.achievements_.Clone();
        }

        public AdventureState Clone() {
          return new AdventureState(this);
        }

        /// <summary>Field number for the "level_index" field.</summary>
        public const int LevelIndexFieldNumber = 1;
        private int levelIndex_;
        public int LevelIndex {
          get { return levelIndex_; }
          set {
            levelIndex_ = value;
          }
        }

        /// <summary>Field number for the "achievements" field.</summary>
        public const int AchievementsFieldNumber = 8;
        private static readonly pb::FieldCodec<global::com.pelnerix.dts.GlobalSave.Types.AchievementState> _repeated_achievements_codec
            = pb::FieldCodec.ForMessage(66, global::com.pelnerix.dts.GlobalSave.Types.AchievementState.Parser);
        private readonly pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.AchievementState> achievements_ = new pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.AchievementState>();
        public pbc::RepeatedField<global::com.pelnerix.dts.GlobalSave.Types.AchievementState> Achievements {
          get { return achievements_; }
        }

        public override bool Equals(object other) {
          return Equals(other as AdventureState);
        }

        /// <summary>
        /// Equal when LevelIndex matches and the achievements lists match element by element in
        /// order.
        /// </summary>
        public bool Equals(AdventureState other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (LevelIndex != other.LevelIndex) return false;
          if(!achievements_.Equals(other.achievements_)) return false;
          return true;
        }

        public override int GetHashCode() {
          int hash = 1;
          if (LevelIndex != 0) hash ^= LevelIndex.GetHashCode();
          hash ^= achievements_.GetHashCode();
          return hash;
        }

        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        /// <summary>
        /// LevelIndex with tag 8 (1*8+0), then each achievement as a length-prefixed record under
        /// tag 66.
        /// </summary>
        public void WriteTo(pb::CodedOutputStream output) {
          if (LevelIndex != 0) {
            output.WriteRawTag(8);
            output.WriteInt32(LevelIndex);
          }
          achievements_.WriteTo(output, _repeated_achievements_codec);
        }

        public int CalculateSize() {
          int size = 0;
          if (LevelIndex != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(LevelIndex);
          }
          size += achievements_.CalculateSize(_repeated_achievements_codec);
          return size;
        }

        /// <summary>
        /// LevelIndex is taken only when non-zero; achievements are appended, not matched up by
        /// position.
        /// </summary>
        public void MergeFrom(AdventureState other) {
          if (other == null) {
            return;
          }
          if (other.LevelIndex != 0) {
            LevelIndex = other.LevelIndex;
          }
          achievements_.Add(other.achievements_);
        }

        /// <summary>
        /// A LevelIndex of 0 is never written, so input without tag 8 leaves LevelIndex as it was;
        /// a fresh instance keeps 0.
        /// </summary>
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 8: {
                LevelIndex = input.ReadInt32();
                break;
              }
              case 66: {
                achievements_.AddEntriesFrom(input, _repeated_achievements_codec);
                break;
              }
            }
          }
        }
      }

      /// <summary>
      /// Three int values per achievement, all default-skipped like the other records; the code
      /// places no range on them and no relation between AchievementCount and TempAchievementCount.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed class AchievementState : pb::IMessage<AchievementState> {
        private static readonly pb::MessageParser<AchievementState> _parser = new pb::MessageParser<AchievementState>(() => new AchievementState());
        public static pb::MessageParser<AchievementState> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::com.pelnerix.dts.GlobalSave.Descriptor.NestedTypes[2]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public AchievementState() {
        }

        /// <summary>
        /// Plain copy of the three ints.
        /// </summary>
        public AchievementState(AchievementState other) : this() {
          completionState_ = other.completionState_;
          achievementCount_ = other.achievementCount_;
          tempAchievementCount_ = other.tempAchievementCount_;
        }

        public AchievementState Clone() {
          return new AchievementState(this);
        }

        /// <summary>Field number for the "completionState" field.</summary>
        public const int CompletionStateFieldNumber = 1;
        private int completionState_;
        public int CompletionState {
          get { return completionState_; }
          set {
            completionState_ = value;
          }
        }

        /// <summary>Field number for the "achievementCount" field.</summary>
        public const int AchievementCountFieldNumber = 2;
        private int achievementCount_;
        public int AchievementCount {
          get { return achievementCount_; }
          set {
            achievementCount_ = value;
          }
        }

        /// <summary>Field number for the "tempAchievementCount" field.</summary>
        public const int TempAchievementCountFieldNumber = 3;
        private int tempAchievementCount_;
        public int TempAchievementCount {
          get { return tempAchievementCount_; }
          set {
            tempAchievementCount_ = value;
          }
        }

        public override bool Equals(object other) {
          return Equals(other as AchievementState);
        }

        public bool Equals(AchievementState other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (CompletionState != other.CompletionState) return false;
          if (AchievementCount != other.AchievementCount) return false;
          if (TempAchievementCount != other.TempAchievementCount) return false;
          return true;
        }

        public override int GetHashCode() {
          int hash = 1;
          if (CompletionState != 0) hash ^= CompletionState.GetHashCode();
          if (AchievementCount != 0) hash ^= AchievementCount.GetHashCode();
          if (TempAchievementCount != 0) hash ^= TempAchievementCount.GetHashCode();
          return hash;
        }

        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        /// <summary>
        /// Tags 8, 16 and 24 are fields 1 to 3 with wire type 0 (n*8+0).
        /// </summary>
        public void WriteTo(pb::CodedOutputStream output) {
          if (CompletionState != 0) {
            output.WriteRawTag(8);
            output.WriteInt32(CompletionState);
          }
          if (AchievementCount != 0) {
            output.WriteRawTag(16);
            output.WriteInt32(AchievementCount);
          }
          if (TempAchievementCount != 0) {
            output.WriteRawTag(24);
            output.WriteInt32(TempAchievementCount);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (CompletionState != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(CompletionState);
          }
          if (AchievementCount != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(AchievementCount);
          }
          if (TempAchievementCount != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(TempAchievementCount);
          }
          return size;
        }

        /// <summary>
        /// A zero in the source never overwrites, so a count cannot be cleared to 0 by merging.
        /// </summary>
        public void MergeFrom(AchievementState other) {
          if (other == null) {
            return;
          }
          if (other.CompletionState != 0) {
            CompletionState = other.CompletionState;
          }
          if (other.AchievementCount != 0) {
            AchievementCount = other.AchievementCount;
          }
          if (other.TempAchievementCount != 0) {
            TempAchievementCount = other.TempAchievementCount;
          }
        }

        /// <summary>
        /// Any tag other than 8, 16 or 24 is skipped and dropped.
        /// </summary>
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 8: {
                CompletionState = input.ReadInt32();
                break;
              }
              case 16: {
                AchievementCount = input.ReadInt32();
                break;
              }
              case 24: {
                TempAchievementCount = input.ReadInt32();
                break;
              }
            }
          }
        }
      }

      /// <summary>
      /// Six int components with no validation: any values, including a month of 13 or negative
      /// numbers, are stored and written as given, and nothing here converts them to a DateTime.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed class DailyDate : pb::IMessage<DailyDate> {
        private static readonly pb::MessageParser<DailyDate> _parser = new pb::MessageParser<DailyDate>(() => new DailyDate());
        public static pb::MessageParser<DailyDate> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::com.pelnerix.dts.GlobalSave.Descriptor.NestedTypes[3]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public DailyDate() {
        }

        /// <summary>
        /// Plain copy of the six ints.
        /// </summary>
        public DailyDate(DailyDate other) : this() {
          year_ = other.year_;
          month_ = other.month_;
          day_ = other.day_;
          hour_ = other.hour_;
          minute_ = other.minute_;
          second_ = other.second_;
        }

        public DailyDate Clone() {
          return new DailyDate(this);
        }

        /// <summary>Field number for the "year" field.</summary>
        public const int YearFieldNumber = 1;
        private int year_;
        public int Year {
          get { return year_; }
          set {
            year_ = value;
          }
        }

        /// <summary>Field number for the "month" field.</summary>
        public const int MonthFieldNumber = 2;
        private int month_;
        public int Month {
          get { return month_; }
          set {
            month_ = value;
          }
        }

        /// <summary>Field number for the "day" field.</summary>
        public const int DayFieldNumber = 3;
        private int day_;
        public int Day {
          get { return day_; }
          set {
            day_ = value;
          }
        }

        /// <summary>Field number for the "hour" field.</summary>
        public const int HourFieldNumber = 4;
        private int hour_;
        public int Hour {
          get { return hour_; }
          set {
            hour_ = value;
          }
        }

        /// <summary>Field number for the "minute" field.</summary>
        public const int MinuteFieldNumber = 5;
        private int minute_;
        public int Minute {
          get { return minute_; }
          set {
            minute_ = value;
          }
        }

        /// <summary>Field number for the "second" field.</summary>
        public const int SecondFieldNumber = 6;
        private int second_;
        public int Second {
          get { return second_; }
          set {
            second_ = value;
          }
        }

        public override bool Equals(object other) {
          return Equals(other as DailyDate);
        }

        /// <summary>
        /// Compares all six components with no normalization, so 60 seconds and 1 minute are
        /// different values.
        /// </summary>
        public bool Equals(DailyDate other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Year != other.Year) return false;
          if (Month != other.Month) return false;
          if (Day != other.Day) return false;
          if (Hour != other.Hour) return false;
          if (Minute != other.Minute) return false;
          if (Second != other.Second) return false;
          return true;
        }

        public override int GetHashCode() {
          int hash = 1;
          if (Year != 0) hash ^= Year.GetHashCode();
          if (Month != 0) hash ^= Month.GetHashCode();
          if (Day != 0) hash ^= Day.GetHashCode();
          if (Hour != 0) hash ^= Hour.GetHashCode();
          if (Minute != 0) hash ^= Minute.GetHashCode();
          if (Second != 0) hash ^= Second.GetHashCode();
          return hash;
        }

        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        /// <summary>
        /// An all-zero record writes no bytes at all; its presence is carried only by the parent's
        /// tag and zero length.
        /// </summary>
        public void WriteTo(pb::CodedOutputStream output) {
          if (Year != 0) {
            output.WriteRawTag(8);
            output.WriteInt32(Year);
          }
          if (Month != 0) {
            output.WriteRawTag(16);
            output.WriteInt32(Month);
          }
          if (Day != 0) {
            output.WriteRawTag(24);
            output.WriteInt32(Day);
          }
          if (Hour != 0) {
            output.WriteRawTag(32);
            output.WriteInt32(Hour);
          }
          if (Minute != 0) {
            output.WriteRawTag(40);
            output.WriteInt32(Minute);
          }
          if (Second != 0) {
            output.WriteRawTag(48);
            output.WriteInt32(Second);
          }
        }

        /// <summary>
        /// Each non-zero component costs 1 tag byte plus its varint size, so Minute 30 costs 2 and
        /// a negative component costs 11.
        /// </summary>
        public int CalculateSize() {
          int size = 0;
          if (Year != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Year);
          }
          if (Month != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Month);
          }
          if (Day != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Day);
          }
          if (Hour != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Hour);
          }
          if (Minute != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Minute);
          }
          if (Second != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Second);
          }
          return size;
        }

        /// <summary>
        /// Merges component by component, ignoring zeros in the source, which is how
        /// GlobalSave.MergeFrom combines two DailyDate records.
        /// </summary>
        public void MergeFrom(DailyDate other) {
          if (other == null) {
            return;
          }
          if (other.Year != 0) {
            Year = other.Year;
          }
          if (other.Month != 0) {
            Month = other.Month;
          }
          if (other.Day != 0) {
            Day = other.Day;
          }
          if (other.Hour != 0) {
            Hour = other.Hour;
          }
          if (other.Minute != 0) {
            Minute = other.Minute;
          }
          if (other.Second != 0) {
            Second = other.Second;
          }
        }

        /// <summary>
        /// Components may arrive in any order; a later occurrence of a tag overwrites the earlier
        /// value.
        /// </summary>
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 8: {
                Year = input.ReadInt32();
                break;
              }
              case 16: {
                Month = input.ReadInt32();
                break;
              }
              case 24: {
                Day = input.ReadInt32();
                break;
              }
              case 32: {
                Hour = input.ReadInt32();
                break;
              }
              case 40: {
                Minute = input.ReadInt32();
                break;
              }
              case 48: {
                Second = input.ReadInt32();
                break;
              }
            }
          }
        }
      }

      /// <summary>
      /// A Type and KillCount pair held in GlobalSave.CollectionEnemies; nothing here prevents two
      /// entries with the same Type.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed class CollectionEnemy : pb::IMessage<CollectionEnemy> {
        private static readonly pb::MessageParser<CollectionEnemy> _parser = new pb::MessageParser<CollectionEnemy>(() => new CollectionEnemy());
        public static pb::MessageParser<CollectionEnemy> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::com.pelnerix.dts.GlobalSave.Descriptor.NestedTypes[4]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public CollectionEnemy() {
        }

        /// <summary>
        /// Plain copy of the two ints.
        /// </summary>
        public CollectionEnemy(CollectionEnemy other) : this() {
          type_ = other.type_;
          killCount_ = other.killCount_;
        }

        public CollectionEnemy Clone() {
          return new CollectionEnemy(this);
        }

        /// <summary>Field number for the "type" field.</summary>
        public const int TypeFieldNumber = 1;
        private int type_;
        public int Type {
          get { return type_; }
          set {
            type_ = value;
          }
        }

        /// <summary>Field number for the "killCount" field.</summary>
        public const int KillCountFieldNumber = 2;
        private int killCount_;
        public int KillCount {
          get { return killCount_; }
          set {
            killCount_ = value;
          }
        }

        public override bool Equals(object other) {
          return Equals(other as CollectionEnemy);
        }

        /// <summary>
        /// Entries are equal only if both Type and KillCount match.
        /// </summary>
        public bool Equals(CollectionEnemy other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Type != other.Type) return false;
          if (KillCount != other.KillCount) return false;
          return true;
        }

        public override int GetHashCode() {
          int hash = 1;
          if (Type != 0) hash ^= Type.GetHashCode();
          if (KillCount != 0) hash ^= KillCount.GetHashCode();
          return hash;
        }

        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(pb::CodedOutputStream output) {
          if (Type != 0) {
            output.WriteRawTag(8);
            output.WriteInt32(Type);
          }
          if (KillCount != 0) {
            output.WriteRawTag(16);
            output.WriteInt32(KillCount);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (Type != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Type);
          }
          if (KillCount != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(KillCount);
          }
          return size;
        }

        /// <summary>
        /// Takes non-zero source values; KillCount is replaced, not added to.
        /// </summary>
        public void MergeFrom(CollectionEnemy other) {
          if (other == null) {
            return;
          }
          if (other.Type != 0) {
            Type = other.Type;
          }
          if (other.KillCount != 0) {
            KillCount = other.KillCount;
          }
        }

        /// <summary>
        /// Tag 8 is Type and tag 16 KillCount; any other tag is skipped.
        /// </summary>
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 8: {
                Type = input.ReadInt32();
                break;
              }
              case 16: {
                KillCount = input.ReadInt32();
                break;
              }
            }
          }
        }
      }

      /// <summary>
      /// Same shape as CollectionEnemy with GetCount in place of KillCount, held in
      /// GlobalSave.CollectionItems.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed class CollectionItem : pb::IMessage<CollectionItem> {
        private static readonly pb::MessageParser<CollectionItem> _parser = new pb::MessageParser<CollectionItem>(() => new CollectionItem());
        public static pb::MessageParser<CollectionItem> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::com.pelnerix.dts.GlobalSave.Descriptor.NestedTypes[5]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public CollectionItem() {
        }

        /// <summary>
        /// Plain copy of the two ints.
        /// </summary>
        public CollectionItem(CollectionItem other) : this() {
          type_ = other.type_;
          getCount_ = other.getCount_;
        }

        public CollectionItem Clone() {
          return new CollectionItem(this);
        }

        /// <summary>Field number for the "type" field.</summary>
        public const int TypeFieldNumber = 1;
        private int type_;
        public int Type {
          get { return type_; }
          set {
            type_ = value;
          }
        }

        /// <summary>Field number for the "getCount" field.</summary>
        public const int GetCountFieldNumber = 2;
        private int getCount_;
        public int GetCount {
          get { return getCount_; }
          set {
            getCount_ = value;
          }
        }

        public override bool Equals(object other) {
          return Equals(other as CollectionItem);
        }

        /// <summary>
        /// Entries are equal only if both Type and GetCount match.
        /// </summary>
        public bool Equals(CollectionItem other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Type != other.Type) return false;
          if (GetCount != other.GetCount) return false;
          return true;
        }

        public override int GetHashCode() {
          int hash = 1;
          if (Type != 0) hash ^= Type.GetHashCode();
          if (GetCount != 0) hash ^= GetCount.GetHashCode();
          return hash;
        }

        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(pb::CodedOutputStream output) {
          if (Type != 0) {
            output.WriteRawTag(8);
            output.WriteInt32(Type);
          }
          if (GetCount != 0) {
            output.WriteRawTag(16);
            output.WriteInt32(GetCount);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (Type != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Type);
          }
          if (GetCount != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(GetCount);
          }
          return size;
        }

        /// <summary>
        /// GetCount is replaced by a non-zero source value, not summed.
        /// </summary>
        public void MergeFrom(CollectionItem other) {
          if (other == null) {
            return;
          }
          if (other.Type != 0) {
            Type = other.Type;
          }
          if (other.GetCount != 0) {
            GetCount = other.GetCount;
          }
        }

        /// <summary>
        /// Tag 8 is Type and tag 16 GetCount; any other tag is skipped and dropped.
        /// </summary>
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 8: {
                Type = input.ReadInt32();
                break;
              }
              case 16: {
                GetCount = input.ReadInt32();
                break;
              }
            }
          }
        }
      }
    }
    #endregion
  }
  #endregion
}
