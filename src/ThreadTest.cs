/*
 * On each Return press, ThreadTest runs ThreadedClass, which fills a 10,000,000-byte buffer on a
 * worker thread, then prints the four status lines it returns and forces a garbage collection.
 * ThreadedClass.Start joins the worker before returning, so Unity's main thread still waits for
 * the whole fill.
 */
using System.Threading;
using UnityEngine;
using System.Collections;

public class ThreadTest : MonoBehaviour
{
    private IEnumerator Start()
    {
        print("Press enter to start a 10MB thread test");
        while (true)
        {
            while (!Input.GetKeyDown(KeyCode.Return))
            {
                yield return 0;
            }
            ThreadedClass test = new ThreadedClass();
            string[] result = test.Start();
            foreach (string resultString in result)
            {
                print(resultString);
            }
            // Dropping the reference lets the Collect call below reclaim the buffer.
            test = null;
            System.GC.Collect();
            print("Finished");
            yield return 0;
        }
    }
}

public class ThreadedClass
{
    private byte[] data;

    public string[] Start()
    {
        var result = new string[4];
        this.data = new byte[10000000];
        var thread = new Thread(this.RunThread);
        thread.Start();
        result[0] = "Started:";
        // Join blocks until RunThread finishes, so the read below always gives "1"; without it the
        // main thread could read the byte before the worker wrote it.
        thread.Join();
        result[1] = "Done";
        result[2] = "Main thread read data";
        result[3] = this.data[0x4cf].ToString();
        return result;
    }

    private void RunThread()
    {
        int index = 0;
        while (index < this.data.Length)
        {
            this.data[index] = 1;
            index++;
        }
    }
}
