/*
 * Destroys its own GameObject once its particle system reports it is no longer alive.
 */
using UnityEngine;



public class ParticleAutoDestory : MonoBehaviour
{

    void LateUpdate()
    {

        if ( ! particleSystem.IsAlive())
        {

            Object.Destroy(gameObject);

        }

    }

}
