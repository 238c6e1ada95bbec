using ChartboostSDK;
using UnityEngine;

namespace ChartboostSDK {
public enum CBClickError : int{
					  /// <summary>
					  /// Values run 0 to 3 in declared order, so reordering members renumbers them.
					  /// </summary>
					  UriInvalid = 0,
					  UriUnrecognized,
					  AgeGateFailure,
					  Internal
};

/// <summary>
/// Numbering starts at 1, so the members run 1 to 5 and 0 is not a named level type.
/// </summary>
public enum CBLevelType : int{
					  //! Player has reached the highest level of this particular unique progression sequence.
					  HIGHEST_LEVEL_REACHED = 1,
					  //! Player has cleared a specific area, stage, world, or zone in the current unique progression sequence.
					  CURRENT_AREA,
					  //! Entire character has gained a level or cleared stage in non-unique progression sequence.
					  CHARACTER_LEVEL,
					  //! Player has finished a level in a non-unique sequential progression sequence.
					  OTHER_SEQUENTIAL,
					  //! Player has finished a level in a non-unique non-sequential progression sequence.
					  OTHER_NONSEQUENTIAL
};

public enum CBStatusBarBehavior : int{
					  /// <summary>
					  /// Ignore is 0, so it is also the value of an unset field of this type.
					  /// </summary>
					  Ignore = 0,
					  RespectButtons,
					  Respect
};

}
