Write-Output "pre.ps1: no command to run before the files are replaced."
