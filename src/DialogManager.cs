/*
 * Queues dialog lines and shows them one at a time in a single DialogBalloon. Update dequeues the
 * next line whenever the balloon is inactive. The balloon's close callback hides it again, so the
 * next line appears on the following frame. If the queue is empty on close, the optional callback
 * tells the game that the dialog has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using HouseScene;

public class DialogManager : MonoBehaviour
{
    public delegate void CallBackFunction();

    public Queue<DialogContent> queuedDialogs;

    public DialogBalloon dialogBalloon;

	public CallBackFunction callback;
    
    // Use this for initialization
    void Start()
    {
        queuedDialogs = new Queue<DialogContent>();
    }

    // Update is called once per frame
    void Update()
    {
        // Si hay algún diálogo en la cola y no hay ninguno activo
        if (queuedDialogs.Count > 0 && !dialogBalloon.gameObject.activeInHierarchy)
        {
            ShowDialogBalloon(queuedDialogs.Dequeue());
        }
    }

    public void EnqueueDialog(string text, int headSprite)
    {

        // Only the burglar head sits on the left; every other head index goes to the right.
        DialogBalloon.Orientation orientation = headSprite == DialogBalloon.BURGLAR_HEAD ? DialogBalloon.Orientation.LEFT : DialogBalloon.Orientation.RIGHT;

        queuedDialogs.Enqueue(new DialogContent(text, headSprite, orientation));
    }

    private void ShowDialogBalloon(DialogContent content)
    {
        // Mostramos el globo
        dialogBalloon.gameObject.SetActive(true);

        //Y le pasamos la información del diálogo
        dialogBalloon.Initialize(content.text, content.headSprite, content.orientation, OnCloseDialog);

        dialogBalloon.Play();
    }

    public void OnCloseDialog()
    {
        // Ocultamos el globo
        dialogBalloon.gameObject.SetActive(false);

        if (this.queuedDialogs.Count == 0 && callback != null)
        {
            //This callback is called to know when dialog ends and continue the game
            callback();
        }
    }


}
