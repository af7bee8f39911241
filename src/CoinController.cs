using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinController : MonoBehaviour {
    private Button button;
    private Vector3 target;
    private float ap;
	private float pp;
	private float ba;
    private bool move = true;

    private void Update() { }

    private void Start () {
        button = this.GetComponent<Button>();
        button.onClick.AddListener(Click);
		ba = transform.localPosition.y;
        // The coin bobs 8 units either side of where it was placed.
        pp = ba - 8;
        ap = ba + 8;
        StartCoroutine(Fly());
    }

    private void Click() {
        // Unhooked first so a repeated click cannot credit coins twice.
        button.onClick.RemoveListener(Click);
        ShopController.Instance.AddCoins();
        Destroy(this.gameObject);
    }

    private IEnumerator Fly() {
        // Three up-and-down swings, then an uncollected coin removes itself.
        for (int w = 0; w < 3; w++) {
            float ball = ba;
            while (ball <= ap) {
                transform.localPosition = new Vector3(transform.localPosition.x, ball, 0);
                yield return new WaitForSeconds(0.01f);
                ball += 0.2f;
            }
            // Only the first rise starts mid-way (40 steps of 0.2); every later swing spans the
            // full 16 units, about 80 steps.
            ba = ap;
            float bal = ba;
            while (bal >= pp) {
                transform.localPosition = new Vector3(transform.localPosition.x, bal, 0);
                yield return new WaitForSeconds(0.01f);
                bal -= 0.2f;
            }
            ba = pp;
        }
        Destroy(this.gameObject);
    }
}
