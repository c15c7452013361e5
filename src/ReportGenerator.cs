/*
 * Writes a certificate PDF and a report PDF with iTextSharp into a per-player, per-day folder
 * under the user's Documents. GenerateCertificate builds and creates the folder, then pdfCreator
 * writes both files, each inside its own try block so that one failure does not stop the other.
 * The caller gets the folder path, or null if either file failed.
 */
using UnityEngine;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using System;

public class ReportGenerator : MonoBehaviour
{
    public static string GenerateCertificate(string playerName, GameManager.RoundDetail[,] playerDetails)
    {
        //Sets the path for the pdf file storage
        string docPath = Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        // The folder is "Human Calibration/<name> (MM-dd-yyyy)/" under Documents, using the name
        // as entered. The same name on the same day reuses the folder.
        string myDocPath = docPath + "/Human Calibration/" + playerName + " (" + DateTime.Today.ToString("MM-dd-yyyy") + ")/";

        //Creates directories if they do not exist
        Directory.CreateDirectory(myDocPath);

        // Returns null in place of the folder path if a PDF failed.
        bool errorOccured = pdfCreator(playerName, myDocPath, playerDetails);

        return errorOccured ? null : myDocPath;
    }

    /// <summary>
    /// Returns true when an error occurred, which is the reverse of a success flag.
    /// </summary>
    static bool pdfCreator(string fullName, string myDocPath, GameManager.RoundDetail[,] playerDetails)
    {
        string certFile = myDocPath + "Certificate.pdf";
        string reportFile = myDocPath + "Report.pdf";

        //Creates a PdfWriter for the Certificate
        bool errorOccured = false;
        Document doc = new Document();
        try
        {
            // FileMode.Create replaces an existing file. A file held open elsewhere makes the
            // stream throw, which is the case the UI failure message describes.
            PdfWriter.GetInstance(doc, new FileStream(certFile, FileMode.Create));
            doc.Open();

            //Adds a border into the page
            Image jpg = Image.GetInstance(Application.dataPath + "/cert1.jpg");
            jpg.ScalePercent(48f);
            // On iTextSharp's default A4 page, 842 points tall, this places the image's bottom
            // edge 2 points above the page bottom.
            jpg.SetAbsolutePosition(0, doc.PageSize.Height - 840);
            doc.Add(jpg);

            //Creates the paragraphs
            Paragraph name = new Paragraph(fullName);
            name.Font.Size = 20;
            name.SpacingBefore = 190;
            name.Alignment = Element.ALIGN_CENTER;

            // The "D" format writes the long date pattern of the current culture.
            Paragraph date = new Paragraph(DateTime.Today.ToString("D"));
            date.Font.Size = 14;
            date.SpacingBefore = 180;
            date.Alignment = Element.ALIGN_CENTER;

            //Adds the paragraphs to the page
            doc.Add(name);
            doc.Add(date);
        }
        catch
        {
            // Any exception is swallowed here and reported only through the returned flag.
            errorOccured = true;
        }
        finally
        {
            // Runs whether or not a step threw, so each document is closed before the next one is
            // started.
            doc.Close();
        }

        //Creates a PdfWriter for the Report
        Document doc2 = new Document();
        try
        {
            PdfWriter.GetInstance(doc2, new FileStream(reportFile, FileMode.Create));
            doc2.Open();

            //Adds a border into the page
            Image jpg = Image.GetInstance(Application.dataPath + "/cert2.jpg");
            jpg.ScalePercent(48f);
            jpg.SetAbsolutePosition(0, doc.PageSize.Height - 840);
            doc2.Add(jpg);

            //Creates the opening paragraph
            Paragraph intro = new Paragraph("Calibration Report for: " + fullName + "\nCompleted: " + DateTime.Today.ToString("D"));
            intro.Font.Size = 16;
            intro.SpacingBefore = 130;
            intro.Alignment = Element.ALIGN_CENTER;
            doc2.Add(intro);

            //Adds the paragraphs to the page
            for (int i = 0; i < 3; i++)
            {
                // Scores are rounded to whole percentages, as on screen.
                string accuracy = Convert.ToInt32(playerDetails[i, 0].accuracyScore)+"%";
                string repeat = Convert.ToInt32(playerDetails[i, 0].repeatScore)+"%";
                string classify = playerDetails[i, 0].classifyText;
                string accuracyF = Convert.ToInt32(playerDetails[i, 1].accuracyScore) + "%";
                string repeatF = Convert.ToInt32(playerDetails[i, 1].repeatScore) + "%";
                string classifyF = playerDetails[i, 1].classifyText;

                Paragraph section = new Paragraph("Section " + (i+1));
                section.Font.Size = 16;
                section.SpacingBefore = 10;
                section.Font.SetStyle(iTextSharp.text.Font.UNDERLINE);
                section.Alignment = Element.ALIGN_CENTER;
                doc2.Add(section);

                Paragraph initialHeader = new Paragraph("Inital Scores");
                initialHeader.Font.Size = 14;
                initialHeader.Alignment = Element.ALIGN_LEFT;
                initialHeader.IndentationLeft = 30;
                doc2.Add(initialHeader);

                Paragraph initialScores = new Paragraph("Accuracy Score: " + accuracy + "\nRepeatability Score: " + repeat + "\nYou were an " + classify);
                initialScores.Font.Size = 12;
                initialScores.Alignment = Element.ALIGN_LEFT;
                initialScores.IndentationLeft = 30;
                doc2.Add(initialScores);

                Paragraph finalHeader = new Paragraph("Final Scores");
                finalHeader.Font.Size = 14;
                finalHeader.Alignment = Element.ALIGN_LEFT;
                finalHeader.IndentationLeft = 30;
                doc2.Add(finalHeader);

                Paragraph finalScores = new Paragraph("Accuracy Score: " + accuracyF + "\nRepeatability Score: " + repeatF + "\nYou were an " + classifyF);
                finalScores.Font.Size = 12;
                finalScores.Alignment = Element.ALIGN_LEFT;
                finalScores.IndentationLeft = 30;
                doc2.Add(finalScores);
            }
        }
        catch
        {
            errorOccured = true;
        }
        finally
        {
            doc2.Close();
        }

        return errorOccured;
    }
}
