using UnityEngine;
using System.Collections;

public class GunshopZombieSpawn : MonoBehaviour
{
    public GameObject zombieDefault; //зомби по умолчанию
    public GameObject zombieFast; //быстрый зомби, не пригодится
    public GameObject bait; //цель к которой зомби будет бежать
    public int maxZombies; //сколько зомби осталось заспавнить
    public int activeZombies; //сколько еще осталось убить зомби
    public int hazardCount; //количество зомби в одной волне
    public float spawnWait; //время между спавнами зомби
    public float startWait; //время до начала спавна
    public float waveWait; //время между волнами
    public bool church; //бегут ли зомби сразу к игроку
    public GameObject player; //в случае бега к игроку - к какому игроку

    void Start()
    {
        activeZombies = maxZombies;
    }

    void OnEnable()
    {
        StartCoroutine("SpawnWaves");
    } 

    IEnumerator SpawnWaves()
    {
        yield return new WaitForSeconds(startWait); //ждем (startWait) секунд
        player = GameObject.FindGameObjectWithTag("Player"); //ищем первого попавшегося игрока по тегу в игровых обьектах и приписываем к значению плеера
        while (maxZombies > 0) //Пока число зомби к спавну больше 0
        {
            for (int i = 0; i < hazardCount && maxZombies > 0; i++) //в одной волне спавним зомби, пока не выполнится hazardCount
            {
                GameObject zombie = Instantiate(zombieDefault, transform.position, transform.rotation) as GameObject; //спавним обьект зомби по координатам спавна
                if (church) //если зомби бегут сразу к игроку
                    zombie.GetComponent<ZombieOptimized>().bait = player;
                else
                    zombie.GetComponent<ZombieOptimized>().bait = bait;
                zombie.GetComponent<ZombieOptimized>().motherSpawn = this; //запоминаем спавн, породивший зомби
                zombie.transform.GetChild(1).gameObject.AddComponent<RandomSkin>(); // рандомный скин
                zombie.GetComponent<vp_DamageHandler>().CurrentHealth = Random.Range(5f, 10f);
                maxZombies--; //уменьшаем число зомби, оставшихся к спавну
                yield return new WaitForSeconds(spawnWait);// появление за spawnWait сек
            }
            yield return new WaitForSeconds(waveWait);
        }

    }
}
