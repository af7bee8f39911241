/*
 * A clickable coin bobs up and down on its local y axis for three full swings around its start
 * height, then destroys itself. Clicking it first removes the listener, then credits coins through
 * the shop singleton and destroys the coin, so one coin pays out at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinController : MonoBehaviour {
    private Button button;
    private Vector3 target;
    private float top;
	private float bottom;
	private float swingStart;
    private bool move = true;

    private void Update() { }

    private void Start () {
        button = this.GetComponent<Button>();
        button.onClick.AddListener(Click);
		swingStart = transform.localPosition.y;
        // The swing spans 8 units either side of the spawn height, walked in 0.2-unit steps with a
        // 0.01 s wait between steps.
        bottom = swingStart - 8;
        top = swingStart + 8;
        StartCoroutine(Fly());
    }

    private void Click() {
        button.onClick.RemoveListener(Click);
        ShopController.Instance.AddCoins();
        Destroy(this.gameObject);
    }

    private IEnumerator Fly() {
        for (int w = 0; w < 3; w++) {
            float risingY = swingStart;
            while (risingY <= top) {
                transform.localPosition = new Vector3(transform.localPosition.x, risingY, 0);
                yield return new WaitForSeconds(0.01f);
                risingY += 0.2f;
            }
            // The first rise starts at the spawn height and covers only 8 units, because
            // swingStart then becomes top or bottom; each later half-swing covers the full 16
            // units.
            swingStart = top;
            float fallingY = swingStart;
            while (fallingY >= bottom) {
                transform.localPosition = new Vector3(transform.localPosition.x, fallingY, 0);
                yield return new WaitForSeconds(0.01f);
                fallingY -= 0.2f;
            }
            swingStart = bottom;
        }
        Destroy(this.gameObject);
    }
}
