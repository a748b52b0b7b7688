Write-Output "post.ps1: no command to run after the files are replaced."
