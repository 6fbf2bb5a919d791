/*
 * Enumerations for the player profile attributes and connection type used with the SponsorPay SDK.
 * Each member's underlying value is its position in the list, so the default value of each enum is
 * its first member, such as male or wifi.
 */
namespace SponsorPay
{	
	/// <summary>
	/// Sex of the player.
	/// </summary>
	public enum SPUserGender {
		male,
		female,
		other,
	}

	/// <summary>
	/// The user marital status.
	/// </summary>
	public enum SPUserMaritalStatus {
		single,
		relationship,
		married,
		divorced,
		engaged,
	}

	/// <summary>
	/// The user education level.
	/// </summary>
	public enum SPUserEducation {
		/// <summary>
		/// Because other is listed before none, default(SPUserEducation) is other, not none.
		/// </summary>
		other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate,
	}

	/// <summary>
	/// The sexual orientation.
	/// </summary>
	public enum SPUserSexualOrientation {
		straight,
		bisexual,
		gay,
		unknown,
	}

	/// <summary>
	/// The user ethnicity.
	/// </summary>
	public enum SPUserEthnicity {
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other,
	}

	/// <summary>
	/// The user connection.
	/// </summary>
	public enum SPUserConnection {
		wifi,
		three_g,
	}
}
