/// <summary>
/// Wheel names: race-build prefab by DLib.wheel_default, texture (Texture/<name>) by
/// DLib.wheel_texture_default. The textures match the menu build's own list.
/// </summary>
public static class WLib {
	public static readonly string [] wheel_m_string={"wheel_one","wheel_moto"};
	public static readonly string [] wheel_t_string={"wheel_one","wheel_two"};
}
