// Stand-in for the UniversalMotorbikeRacing namespace of a racing asset: the scripts import it and use nothing from it.
namespace UniversalMotorbikeRacing {

	public static class UniversalMotorbikeRacingNamespace {
	}
}
