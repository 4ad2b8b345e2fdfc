using System.Collections;
using UnityEngine;

public class LogoTypeHolderHandler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(animateLogoType());
    }

    IEnumerator animateLogoType() {
        while (true)
        {
            // Random.Range with ints excludes the upper bound, so only LogoType1 to LogoType4
            // play.
            GetComponent<Animator>().Play("LogoType" + Random.Range(1, 5));
            yield return new WaitForSeconds(0.5f);
        }
    }
}
