/*
 * Fades the meshes under this object between opaque and MIN_ALPHA by swapping in transparent
 * copies of their materials. Awake builds one copy per renderer with the same main texture. Update
 * moves the current alpha toward the target, uses the copies while it is below 1 and restores the
 * saved originals at full opacity. Show and Hide only set the target.
 */
using UnityEngine;

public class StaticObject : MonoBehaviour {

    private const float MIN_ALPHA = 0.3f;

    private MeshRenderer[] _rends;

    private Material[] _mOrig;
    private Material[] _mRepl;

    private bool _matsChanged;
    private float _target = 1;
    private float _current = 1;

    private void Awake() {

        Debug.LogError("STATIC OBJECT SCRIPT HERE!", gameObject);

        Shader transShader = Shader.Find("Maze/Alpha Object");

        _rends = GetComponentsInChildren<MeshRenderer>();
        _mOrig = new Material[_rends.Length];
        _mRepl = new Material[_rends.Length];

        for (int i = 0; i < _rends.Length; i++) {
            // Reading .material gives each renderer its own material instance, and that instance
            // is what DeactivateAlpha restores.
            _mOrig[i] = _rends[i].material;
            Material m = new Material(transShader);
            m.SetTexture("_MainTex", _rends[i].material.mainTexture);
            m.SetColor("_Color", new Color(1, 1, 1, MIN_ALPHA));
            _mRepl[i] = m;
        }

    }

    private void Update() {

        // Alpha changes by 0.5 per second, so a full fade between 1 and 0.3 takes 1.4 seconds.
        _current = Mathf.MoveTowards(_current, _target, Time.deltaTime * 0.5f);

        Show();

        if (_current < 1) {
            // The frame that swaps materials sets alpha 1; the fade value is applied from the next
            // frame on.
            if (!_matsChanged) {
                ActivateAlpha();
            }
            else {
                for (int i = 0; i < _rends.Length; i++) {
                    _rends[i].material.SetColor("_Color", new Color(1, 1, 1, _current));
                }
                
            }
        }else {
            if (_matsChanged) {
                DeactivateAlpha();
            }
        }
    }

    public void Show() {
        _target = 1;
    }

    public void Hide() {
        _target = MIN_ALPHA;
    }

    private void ActivateAlpha() {
        if (_matsChanged) return;
        for (int i = 0; i < _rends.Length; i++) {
            _rends[i].material = _mRepl[i];
            _rends[i].material.SetColor("_Color", new Color(1,1,1,1));
        }
        _matsChanged = true;
    }

    private void DeactivateAlpha() {
        if (!_matsChanged) return;
        for (int i = 0; i < _rends.Length; i++) {
            _rends[i].material = _mOrig[i];
        }
        _matsChanged = false;
    }
}
