/*
 * Passes each text that the scanner on this object decodes to the server's Get_Scan coroutine, run
 * on this component.
 */
using UnityEngine;
using EasyAR;

/// <summary>
/// 二维码扫描，扫到的文字交给服务器
/// </summary>
public class ScanQRCode : MonoBehaviour
{
    private QRCodeScannerBehaviour scanner;

    void Start()
    {
        scanner = GetComponent<QRCodeScannerBehaviour>();

        //扫描结果
        scanner.TextDecoded += OnTextDecoded;
    }

    void OnTextDecoded(string text)
    {
        StartCoroutine(HTTPStart.Instance.Get_Scan(text));
    }
}
