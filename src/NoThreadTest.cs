/*
 * A coroutine that, on each Space press, fills a 10,000,000-byte buffer on Unity's main thread,
 * prints one element and forces a garbage collection, so the frame stalls for the whole fill.
 */
using UnityEngine;
using System.Collections;

public class NoThreadTest : MonoBehaviour
{
    private byte[] data;

    private IEnumerator Start()
    {
        print("Press space to start a 10MB no-thread test");
        while (true)
        {
            // GetKeyDown is true only on the frame of the press, so the loop yields once per frame
            // and polls again.
            while (!Input.GetKeyDown(KeyCode.Space))
            {
                yield return 0;
            }
            this.data = new byte[10000000];
            print("Started:");
            this.RunTest();
            print("Done");
            print("Main thread read data");
            // Prints 1, because RunTest has already set every byte before this read.
            print(this.data[0x4cf].ToString());
            System.GC.Collect();
            print("Finished");
            yield return 0;
        }
    }

    private void RunTest()
    {
        int index = 0;
        while (index < this.data.Length)
        {
            this.data[index] = 1;
            index++;
        }
    }
}
