
/// <summary>
/// Kinds of social popup, compared with SocialPop.tipo; the three with no SocialPop code take
/// the codes it leaves unused (17 to 19).
/// </summary>
public class TIPO_POPUP_SOCIAL {
	public const int MATCH_WIN = SocialPop.SOCIAL_TIPO_PARTIDO_GANADO;
	public const int TUTORIAL = SocialPop.SOCIAL_TIPO_TUTORIAL_COMPLETADO;
	public const int LEAGUE_WIN = SocialPop.SOCIAL_TIPO_GANAR_LIGA;
	public const int FRIEND_GIFT = 17;
	public const int EMPLEADO_DAILY = 18;
	public const int SOCIO_DAILY = 19;
}
