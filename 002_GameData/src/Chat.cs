/*
 * Shows a dialogue box of speaker messages on a touch layer. On the first message it fades and
 * scales the box open, then unrolls its two side rolls while the background crop shrinks. Each
 * Speak call either reuses the current message or builds a new one from a prototype. It then
 * returns a coroutine that cross-fades from the old message, types the text, and waits for a touch
 * to end or for a timeout. Close fades and shrinks the box before destroying it, or destroys it at
 * once if it never opened; _currentMessage is the one message handed between calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalteNex;

public class Chat : ChatBase {
    public ChatMessage chatMessagePrototype;
    public ChatMessageEmpty chatMessageEmptyPrototype;
    public float typeSpeed = 5.0f;
    public PPOpacityController opacityController;

    public float startOffset;
    public float rollStartOffset;
    public int extraCrop;

    public PPCroppedSprite background;
    public Transform leftRoll;
    public Transform rightRoll;

    PPTouchLayer _layer;
    float _shiftY;
    bool _isOpened = false;

    ChatMessageBase _currentMessage;

    /// <summary>
    /// Puts the box and rolls into the closed state; the crop values set here are what
    /// WaitCoroutine later animates down to extraCrop.
    /// </summary>
    void Awake() {
        _layer = GetComponent<TouchLayerArea>().Layer;

        _shiftY = startOffset;
        Camera cam = null;
        // search for the camera that renders this object
        foreach (var camera in Camera.allCameras) {
            if ((camera.cullingMask & (1 << gameObject.layer)) != 0) {
                cam = camera;
                break;
            }
        }
        if (cam != null) {
            // Adjusts the offset by how much the found camera's orthographic size exceeds the
            // original size; e.g. startOffset 100, size 400 and original 384 give _shiftY 84.
            _shiftY -= cam.orthographicSize - PPGraphicsCore.current.originalCameraSize;
        }
        transform.Translate(0, _shiftY, 0);
        // Starts invisible; the first message's coroutine fades it in.
        opacityController.opacity = 0;

        var startLeftPos = leftRoll.localPosition;
        var startRightPos = rightRoll.localPosition;
        // Each side is cropped by how far its roll sits beyond ±rollStartOffset, plus extraCrop;
        // e.g. a left roll at x -200 with rollStartOffset 40 and extraCrop 2 crops 162 from the
        // left.
        background.crop.left = Mathf.FloorToInt(-startLeftPos.x - rollStartOffset) + extraCrop;
        background.crop.right = Mathf.FloorToInt(startRightPos.x - rollStartOffset) + extraCrop;
        background.Preload();
        // The rolls are moved in to ±rollStartOffset so they sit at the edges of the cropped
        // background.
        startLeftPos.x = -rollStartOffset;
        startRightPos.x = rollStartOffset;
        leftRoll.localPosition = startLeftPos;
        rightRoll.localPosition = startRightPos;
    }

    /// <summary>
    /// Instantiates a message one unit nearer in z than the chat and parents it to the chat. A null
    /// or empty portrait selects the empty-message prototype, which takes no side. Either kind has
    /// its opacity controller linked to the chat's controller.
    /// </summary>
    ChatMessageBase BuildMessage(string portrait, string message, bool left) {
        var pos = transform.position;
        pos.z -= 1;
        if (string.IsNullOrEmpty(portrait)) {
            // empty message
            var newMessage = (ChatMessageEmpty)Instantiate(chatMessageEmptyPrototype, pos, Quaternion.identity);
            newMessage.transform.parent = transform;
            newMessage.opacityController.opacityController = opacityController;
            newMessage.Configure(message);
            return newMessage;
        }
        else {
            var newMessage = (ChatMessage)Instantiate(chatMessagePrototype, pos, Quaternion.identity);
            newMessage.transform.parent = transform;
            newMessage.opacityController.opacityController = opacityController;
            newMessage.Configure(message, portrait, left);
            return newMessage;
        }
    }

    public override YieldInstruction SpeakLeft(string icon, string text, float wait = 0) {
        return SpeakAndWait(icon, text, true, wait);
    }

    public override YieldInstruction SpeakRight(string icon, string text, float wait = 0) {
        return SpeakAndWait(icon, text, false, wait);
    }

    public override YieldInstruction SpeakEmpty(string text, float wait = 0) {
        return SpeakAndWait(string.Empty, text, false, wait);
    }

    public override YieldInstruction Close() {
        // If the box never opened, no animation is needed, so it is destroyed at once and null is
        // returned for callers to yield on.
        if (!_isOpened) {
            Destroy(gameObject);
            return null;
        }
        return StartCoroutine(CloseCoroutine());
    }

    /// <summary>
    /// A message that accepts the same portrait and side is reused. Otherwise the old one is pushed
    /// one unit back in z, so the new one, built at z-1, draws over it during the cross-fade.
    /// </summary>
    YieldInstruction SpeakAndWait(string portrait, string message, bool left, float wait) {
        ChatMessageBase msg = null;
        if (_currentMessage != null) {
            if (_currentMessage.CanReuse(portrait, left)) {
                msg = _currentMessage;
                msg.Reuse(message);
            }
            else {
                _currentMessage.transform.Translate(0, 0, 1);
            }
        }
        if (msg == null) {
            msg = BuildMessage(portrait, message, left);
        }
        return StartCoroutine(WaitCoroutine(msg, wait));
    }

    IEnumerator CloseCoroutine() {
        var tr = transform;

        // resizing
        var time = 0f;
        // Over 0.22 s the opacity goes from 1 to 0 while the scale eases from 1 to 0.88.
        while (time < 0.22f) {
            var t = time / 0.22f;
            opacityController.opacity = Mathf.Lerp(1, 0, t);
            var tm = Easings.easeInOutQuad(1, 0.88f, t);
            tr.localScale = new Vector3(tm, tm, 1);
            yield return null;
            time += Time.deltaTime;
        }
        opacityController.opacity = 0;
        Destroy(gameObject);
        yield break;
    }

    /// <summary>
    /// Runs once per Speak call. It first waits until textures and sounds have loaded.
    /// </summary>
    IEnumerator WaitCoroutine(ChatMessageBase msg, float seconds) {
        while (PPTextureManager.current.isLoading || PPSoundManager.current.isLoading) yield return null;
        // _isOpened is set when the opening animation starts, so any later Close animates instead
        // of destroying at once.
        if (!_isOpened) {
            _isOpened = true;
            var tr = transform;

            // resizing
            var time = 0f;
            // Opening fades in over 0.35 s while the scale eases from 0.9 to 1; the rolls then
            // unroll over 0.6 s.
            while (time < 0.35f) {
                var t = time / 0.35f;
                opacityController.opacity = Mathf.Lerp(0, 1, t);
                var tm = Easings.easeInOutQuad(0.9f, 1.0f, t);
                tr.localScale = new Vector3(tm, tm, 1);
                yield return null;
                time += Time.deltaTime;
            }
            tr.localScale = Vector3.one;

            opacityController.opacity = 1;

            // scrolls
            var startLeftCrop = background.crop.left;
            var startRightCrop = background.crop.right;
            var startLeftPos = leftRoll.localPosition;
            var startRightPos = rightRoll.localPosition;
            var endLeftPos = startLeftPos;
            // Each roll moves outward by its crop minus extraCrop; e.g. a left crop of 162 with
            // extraCrop 2 moves the left roll 160 units left while the crop lerps to 2.
            endLeftPos.x -= startLeftCrop - extraCrop;
            var endRightPos = startRightPos;
            endRightPos.x += startRightCrop - extraCrop;

            time = 0f;
            while (time < 0.6f) {
                var t = Easings.easeInOutQuad(0, 1, time / 0.6f);
                background.crop.left = PPUtilities.LerpInt(startLeftCrop, extraCrop, t);
                background.crop.right = PPUtilities.LerpInt(startRightCrop, extraCrop, t);
                background.UpdateCrop();
                leftRoll.localPosition = Vector3.Lerp(startLeftPos, endLeftPos, t);
                rightRoll.localPosition = Vector3.Lerp(startRightPos, endRightPos, t);
                yield return null;
                time += Time.deltaTime;
            }
            // After the loop the crop is cleared to zero rather than left at extraCrop, so the
            // whole background shows.
            background.crop.left = 0;
            background.crop.right = 0;
            background.UpdateCrop();
            leftRoll.localPosition = endLeftPos;
            rightRoll.localPosition = endRightPos;
        }

        // A new message fades in over 0.2 s while any previous one fades out; the previous one is
        // then destroyed. A reused message skips this step.
        if (msg != _currentMessage) {
            var hideOld = _currentMessage != null;
            var time = 0f;
            while (time < 0.2f) {
                var t = time / 0.2f;
                msg.opacityController.opacity = Mathf.Lerp(0, 1, t);
                if (hideOld) {
                    _currentMessage.opacityController.opacity = Mathf.Lerp(1, 0, t);
                }
                yield return null;
                time += Time.deltaTime;
            }
            msg.opacityController.opacity = 1;
            if (_currentMessage != null) {
                _currentMessage.opacityController.opacity = 0;
                Destroy(_currentMessage.gameObject);
            }
        }
        _currentMessage = msg;

        // The fast-forward marker appears only after typing has finished.
        yield return StartCoroutine(msg.TypeText(_layer, typeSpeed));
        msg.ShowFastForward();

        // Ends when any touch on the layer ends, after waiting one more frame. With seconds above
        // zero it also ends once that time has passed; with zero or less it waits only for a
        // touch.
        while (true) {
            foreach (var touch in _layer.Touches) {
                if (touch.State == PPTouchState.Ended) {
                    yield return null;
                    yield break;
                }
            }
            yield return null;
            if (seconds > 0) {
                seconds -= Time.deltaTime;
                if (seconds <= 0) break;
            }
        }
    }
}
