/// <summary>
/// Важные значения игрока: [1] - куплена собака, [2] - куплено оружие
/// </summary>
public static class CloudVariables
{
    public static int[] ImportantValues = new int[3];
}
