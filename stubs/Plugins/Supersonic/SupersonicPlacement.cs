// Stand-in for the offerwall SDK: SupersonicPlacement (only its name is used, as a return type).
public class SupersonicPlacement
{
}
