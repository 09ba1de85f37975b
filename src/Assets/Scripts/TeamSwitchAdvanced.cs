using UnityEngine;

public class TeamSwitchAdvanced : MonoBehaviour {

	public GameObject[] team; //члены команды
	public GameObject[] controllers; //их контроллеры
	public int num; //кем управляет игрок
}
