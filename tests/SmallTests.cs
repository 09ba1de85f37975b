/*
 * Checks several small scene utilities, each test on its own objects. Every test builds plain
 * GameObjects with Obj and adds the component under test. It then drives that component through
 * Run, SendMessage or the Input fields. The asserts read the components, transforms and logged
 * messages that result.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CyneVik.Utils;
using Xunit;

public class SmallTests : Scene
{
    [Fact]
    public void Collider_manager_gives_mesh_colliders_to_active_static_leaves_with_a_mesh_and_takes_them_back()
    {
        var level = Obj("Level");
        // Every leaf gets a MeshRenderer, so the cases differ only in their static flag and in
        // whether anything is parented under them.
        GameObject Leaf(string name, bool isStatic, GameObject parent)
        {
            var leaf = Obj(name, parent);
            leaf.isStatic = isStatic;
            leaf.AddComponent<MeshRenderer>();
            return leaf;
        }
        var wall = Leaf("Wall", true, level);
        var crate = Leaf("Crate", false, level);
        var house = Leaf("House", true, level);
        Leaf("Door", true, house);
        var manager = level.AddComponent<MyColliderManager>();
        manager.CreateColliders();
        // Wall is static and childless, so it gets a collider. Crate fails on isStatic, and House
        // has Door under it, so House is not a leaf.
        Assert.NotNull(wall.GetComponent<MeshCollider>());
        Assert.Null(crate.GetComponent<MeshCollider>());
        Assert.Null(house.GetComponent<MeshCollider>());
        manager.DeleteColliders();
        Assert.Null(wall.GetComponent<MeshCollider>());
        // The "Created" message is expected exactly once for the whole creation pass.
        Once("Created");
    }

    [Fact]
    public void Debug_tools_move_the_camera_by_keys_send_zombies_by_click_or_target_and_name_collisions()
    {
        var cam = Obj("Camera", tag: "MainCamera");
        cam.AddComponent<Camera>().gameObject.AddComponent<MyCullingDistances>();
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.LookAt(Vector3.zero);
        // The box is 1 tall and centred at y = -0.5, so its top face sits at y = 0. That is the
        // height the clicked destination ends at below.
        var ground = Obj("Ground").AddComponent<BoxCollider>();
        ground.size = new Vector3(100, 1, 100);
        ground.center = new Vector3(0, -0.5f, 0);
        var zombie = Obj("Zombie");
        zombie.AddComponent<NavMeshAgent>();
        zombie.AddComponent<ZombieControl>();
        var follower = Obj("Follower");
        follower.transform.position = new Vector3(0, 5, -5);
        follower.AddComponent<ZombieCamera>().zombie = zombie.transform;
        var walker = Obj("Walker");
        walker.AddComponent<NavMeshAgent>();
        walker.AddComponent<ZombieBehaviour>().target = follower.transform;
        // The collision is delivered directly, before any frame runs, with the zombie as the other
        // object.
        walker.AddComponent<MyColliderName>().SendMessage("OnCollisionStay", new Collision { gameObject = zombie });
        Once("COllidipong");
        Run(0.1f);
        Assert.Equal(0, cam.GetComponent<Camera>().layerCullDistances[19]);
        Assert.Equal(100, cam.GetComponent<Camera>().layerCullDistances[18]);
        Input.mousePosition = new Vector3(3, 4, 0);
        Input.buttonsDown.Add(0);
        Run(0.05f);
        Input.buttonsDown.Clear();
        Run(3);
        // The click at screen (3, 4) is expected to put the zombie at (3, 0, 4) on the ground top.
        // The follower started at (0, 5, -5) from a zombie at the origin and ends at (3, 5, -1),
        // so it keeps that offset.
        Assert.Equal(new Vector3(3, 0, 4).ToString(), zombie.transform.position.ToString());
        Assert.Equal(new Vector3(3, 5, -1).ToString(), follower.transform.position.ToString());
        Assert.True(Vector3.Distance(walker.transform.position, follower.transform.position) < 0.2f);

        // The camera still looks straight down from (0, 10, 0). Ending at (0, 5, 0) after one
        // second of W means 5 units along its forward axis.
        cam.AddComponent<move>();
        Input.keys.Add(KeyCode.W);
        Run(1);
        Assert.Equal(new Vector3(0, 5, 0).ToString(), cam.transform.position.ToString());
        var rover = Obj("Rover").AddComponent<move>().transform;
        // W is still held. LeftArrow must turn the new rover so its forward points toward negative
        // x.
        Input.keys.Add(KeyCode.LeftArrow);
        Run(1);
        Assert.True(rover.forward.x < 0);
    }

    [Fact]
    public void Rotor_spins_wreck_falls_on_impact_and_action_trigger_follows_contacts()
    {
        var rotor = Obj("Rotor").AddComponent<HelicopterRotor>();
        var wreck = Obj("Wreck").AddComponent<Helicopter_Fall>();
        var action = Obj("Action").AddComponent<ActionTrigger>();
        Run(0.05f);
        // Transform.rotation is a quaternion, so 0.216 is its y component after 0.05 seconds, not
        // an angle.
        Assert.Equal(0.216f, rotor.transform.rotation.y, 3);
        wreck.SendMessage("OnCollisionEnter");
        Assert.NotNull(wreck.GetComponent<Rigidbody>());
        action.SendMessage("OnTriggerEnter");
        Assert.True(action.returnIsAction());
        action.SendMessage("OnTriggerExit");
        Assert.False(action.returnIsAction());
    }

    [Fact]
    public void Drag_threshold_grows_with_dpi_and_loading_particles_replay()
    {
        var events = Obj("EventSystem").AddComponent<EventSystem>();
        events.gameObject.AddComponent<DragThreshold>();
        // The dpi is set before any frame runs. At 320 the expected threshold is 20 pixels.
        Screen.dpi = 320;
        var particles = Obj("Loading").AddComponent<ParticleSystem>();
        particles.gameObject.AddComponent<MyLoadingParticles>();
        var boar = Obj("Boar");
        Obj("Tusks", boar);
        var body = Obj("Body", boar).transform;
        // Tusks is the boar's first child and Body its second. Only Body's scale is checked, in
        // the range 0.75 to 1.
        boar.AddComponent<MyBoarRandomScale>();
        Run(1.3f);
        Assert.Equal(20, events.pixelDragThreshold);
        Assert.True(particles.isPlaying);
        Assert.Equal(3, Count("Particles"));
        Assert.InRange(body.localScale.x, 0.75f, 1);
    }
}
