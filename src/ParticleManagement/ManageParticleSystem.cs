using UnityEngine;

public class ManageParticleSystem : MonoBehaviour
{
    private ParticleSystem myParticleSystem;
    // Start is called before the first frame update
    void Start()
    {
        // Uses the first ParticleSystem on this object or its children. Start and Stop act only on
        // that one.
        myParticleSystem = GetComponentInChildren<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartParticleSystem()
    {
        myParticleSystem.Play();
    }

    public void StopParticleSystem()
    {
        myParticleSystem.Stop();
    }
}
